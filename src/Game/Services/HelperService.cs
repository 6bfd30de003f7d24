/*
 * Shows pooled guide arrows and footprint trails. Keyed arrows live in the arrows dictionary and
 * stay until HideArrow releases them. Passing arrows and footprints are tracked in the passing
 * list by a Pass coroutine, which releases each one after its delay. On scene unload all
 * coroutines stop and both collections are released, so no fetched entity stays out of its pool
 * across scenes.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Classes;
using Game.Interfaces;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Services
{
    public class ShowArrowCmd
    {
        public IHintable target;
    }

    public class ShowErrorPathCmd
    {
        public Game.Classes.Path.Path path;
    }

    /// <summary>
    /// Guide arrows over a target's hint position: one kept per guid until hidden, or a passing
    /// one released after arrowTime; and footprints along a path that was refused.
    /// </summary>
    public class HelperService : SystemServiceMonoBehavior
    {
        [Inject]
        public PoolService poolService;

        public Entity arrowOriginal;
        public FootstepEntity footstepOriginal;

        public float arrowTime = 2f;
        public float footstepSpacing = 0.5f;
        public float footstepDelay = 0.1f;

        private Dictionary<string, Entity> arrows = new Dictionary<string, Entity>();
        private List<Entity> passing = new List<Entity>();

        public override void Setup()
        {
            base.Setup();
            poolService.Register(arrowOriginal);
            poolService.Register(footstepOriginal);
            OnEvent<ShowArrowCmd>().Subscribe(x => ShowArrow(x.target));
            OnEvent<ShowErrorPathCmd>().Subscribe(x => ShowErrorPath(x.path));
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x =>
            {
                StopAllCoroutines();
                foreach (var arrow in arrows.Values)
                {
                    poolService.Release(arrow);
                }
                arrows.Clear();
                passing.ForEach(poolService.Release);
                passing.Clear();
            });
            arrowOriginal.gameObject.SetActive(false);
            footstepOriginal.gameObject.SetActive(false);
        }

        public void ShowArrow(IHintable target)
        {
            if (target != null)
            {
                // A null target shows nothing.
                StartCoroutine(Pass(FetchArrow(target), arrowTime));
            }
        }

        public void ShowArrow(string guid, IHintable target)
        {
            // A guid that already has an arrow keeps it at its first position, and the new target
            // is ignored until HideArrow frees the key.
            if (!arrows.ContainsKey(guid))
            {
                arrows[guid] = FetchArrow(target);
            }
        }

        public void HideArrow(string guid)
        {
            Entity arrow;
            if (arrows.TryGetValue(guid, out arrow))
            {
                poolService.Release(arrow);
                arrows.Remove(guid);
            }
        }

        private Entity FetchArrow(IHintable target)
        {
            var arrow = poolService.Fetch(arrowOriginal.name);
            // The target must be a ResourceMapEntity, since the cast fails for any other
            // IHintable.
            arrow.transform.position = ((ResourceMapEntity)target).GetHintPosition();
            return arrow;
        }

        /// <summary>
        /// One footprint every footstepSpacing units along the walk points, each appearing
        /// footstepDelay seconds after the one before.
        /// </summary>
        private void ShowErrorPath(Game.Classes.Path.Path path)
        {
            if (path == null || path.walkPoints == null)
            {
                return;
            }
            float delay = 0f;
            for (int i = 1; i < path.walkPoints.Length; i++)
            {
                Vector3 from = path.walkPoints[i - 1];
                Vector3 to = path.walkPoints[i];
                // One more footprint than the number of whole spacings that fit. A 1.2-unit leg
                // with spacing 0.5 gives 2 + 1 = 3 footprints, at 0, 1/3 and 2/3 of the way. The
                // leg's end point is covered by the next leg's start.
                int count = (int)(Vector3.Distance(from, to) / footstepSpacing) + 1;
                for (int j = 0; j < count; j++)
                {
                    var footstep = poolService.Fetch(footstepOriginal.name) as FootstepEntity;
                    footstep.transform.position = Vector3.Lerp(from, to, (float)j / count);
                    footstep.Animate(delay);
                    // The footprint's own animation lasts about one second after its delay.
                    StartCoroutine(Pass(footstep, delay + 1f));
                    // The delay keeps growing across all legs, so the trail appears in walk order
                    // over the whole path.
                    delay += footstepDelay;
                }
            }
        }

        private IEnumerator Pass(Entity entity, float time)
        {
            // Tracked while it waits, so the scene-unload handler can still release it after the
            // coroutine has been stopped.
            passing.Add(entity);
            yield return new WaitForSeconds(time);
            passing.Remove(entity);
            poolService.Release(entity);
        }
    }
}
