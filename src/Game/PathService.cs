/*
 * Message classes that other services publish to ask PathService for paths or announced points, or
 * to drop an object's path link, plus two data-free notices that paths are ready or have changed.
 * The handler fills each request's result field in place, so the publisher reads it once Publish
 * returns. PathService keeps the PathData found when a game scene loads and maps each requested
 * end through ToPoint, which yields null for anything it can't place on a path; a null end makes
 * the answer an empty Path.
 */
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
        /// <summary>
        /// Filled by the handler; an empty array when no PathData has been found.
        /// </summary>
        public PathPoint[] result;
    }


    public class EventPathLoaded
    {
    }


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
        /// <summary>
        /// Handed unchanged to PathData.SearchPathAdvanced.
        /// </summary>
        public int slot;
    }


    public class PathRemoveObjectLinkCmd
    {
        public GameObject target;
    }


    public class EventPathChanged
    {
        
    }
}

namespace Game
{
    using System.Collections;
    using System.Linq;
    using uFrame.Kernel;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// Answers path requests synchronously from the PathData of the loaded game scene; with none
    /// loaded every answer is an empty (invalid) path. EventPathLoaded follows the scene's Loaded
    /// once every entity of the level has heard KernelLoaded.
    /// </summary>
    public class PathService : SystemServiceMonoBehavior
    {
        /// <summary>
        /// Null until a game scene loads; requests that arrive before then get empty answers.
        /// </summary>
        private PathData pathData;

        public override void Setup()
        {
            base.Setup();

            OnEvent<SceneLoaderEvent>().Where(x => x.SceneRoot is GameScene && x.State == SceneState.Loaded).Subscribe(x =>
            {
                pathData = FindObjectOfType<PathData>();
                StartCoroutine(PublishPathLoaded());
            });

            OnEvent<PathRequestEvent>().Subscribe(x => x.result = Search(x.from, x.to));

            OnEvent<PathAdvancedRequestEvent>().Subscribe(x =>
            {
                // ToPoint serves only as a guard here, which also covers a missing pathData; the
                // GameObjects themselves, not their points, go to SearchPathAdvanced.
                x.result = ToPoint(x.from) != null && ToPoint(x.to) != null ? pathData.SearchPathAdvanced(x.from, x.to, x.slot) : new Game.Classes.Path.Path();
            });

            OnEvent<RequestAnnouncedPointsCmd>().Subscribe(x =>
            {
                x.result = pathData != null ? pathData.GetAnnouncedPoints(x.target) : new PathPoint[0];
            });

            OnEvent<PathRemoveObjectLinkCmd>().Subscribe(x =>
            {
                if (pathData != null)
                {
                    pathData.RemoveObjectLink(x.target);
                    Publish(new EventPathChanged());
                }
            });
        }

        private IEnumerator PublishPathLoaded()
        {
            // Skips the frame that raised Loaded before the entities are first polled.
            yield return null;
            while (FindObjectsOfType<Entity>().Any(x => x.isActiveAndEnabled && !x.IsNeedUpdate()))
            {
                yield return null;
            }
            Publish(new EventPathLoaded());
        }

        /// <summary>
        /// Ends are GameObjects (their linked or nearest point), Vector3 positions (the nearest
        /// point) or PathPoints.
        /// </summary>
        private Game.Classes.Path.Path Search(object from, object to)
        {
            object fromPoint = ToPoint(from);
            object toPoint = ToPoint(to);
            if (fromPoint == null || toPoint == null)
            {
                return new Game.Classes.Path.Path();
            }
            return pathData.SearchPath(fromPoint, toPoint);
        }

        private object ToPoint(object end)
        {
            if (pathData == null || end == null || pathData.GetPathCount() == 0)
            {
                return null;
            }
            GameObject go = end as GameObject;
            if (go != null)
            {
                return pathData.GetBestPointFor(go);
            }
            // Any other type, such as a string, maps to null and so to an empty path.
            return end is Vector3 || end is PathPoint ? end : null;
        }
    }
}
