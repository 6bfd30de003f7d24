namespace Game
{
    using Game.Classes;
    using Game.Classes.Path;
    using uFrame.IOC;
    using uFrame.Kernel;
    using UnityEngine;
    
    
    public class RequestAnnouncedPointsCmd
    {
        public GameObject target;
        public PathPoint[] result;
    }


    public class EventPathLoaded
    {
    }


    /// <summary>
    /// from and to are object-typed, unlike PathAdvancedRequestEvent, which takes GameObjects and a
    /// slot.
    /// </summary>
    public class PathRequestEvent
    {
        public object from;
        public object to;
        public Game.Classes.Path.Path result;
    }


    public class PathAdvancedRequestEvent
    {
        public GameObject from;
        public GameObject to;
        public Path result;
        public int slot;
    }


    public class PathRemoveObjectLinkCmd
    {
        public GameObject target;
    }


    /// <summary>
    /// OutlineHintService refreshes every hint sprite on this event.
    /// </summary>
    public class EventPathChanged
    {
        
    }
}
