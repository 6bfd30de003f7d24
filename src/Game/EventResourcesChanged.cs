/*
 * Event data that pairs a resource type with a count.
 */
namespace Game {
    public class EventResourcesChanged
    {
        public Resource.eType Type;
        public int Count;
    }
}
