/*
 * Shows a pooled progress bar over a hintable target in response to show, hide and progress
 * commands. Setup registers the original bar with the PoolService, subscribes to the three
 * commands and to scene unloads, and deactivates the original. A target can have only one bar in
 * entities, because Show ignores targets that already have one. Hide and progress act on the first
 * matching bar. On any scene unload, every bar goes back to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Classes;
using Game.Interfaces;
using UnityEngine;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;

namespace Game.Services
{
    public class ShowSimplebarCmd
    {
        public IHintable target;
    }

    public class HideSimplebarCmd
    {
        public IHintable target;
    }

    public class ProgressSimplebarCmd
    {
        public IHintable target;
        public float progress;
    }

    public class SimplebarService : uFrame.Kernel.SystemServiceMonoBehavior
    {
        /// <summary>
        /// Holds the active bars, at most one per target, as kept by the duplicate check in Show.
        /// </summary>
        private List<SimplebarEntity> entities = new List<SimplebarEntity>();
        public SimplebarEntity original;
        [Inject] public PoolService poolService;

        public override void Setup()
        {
            base.Setup();
            // Show later fetches by original.name, so the prefab is registered here before any
            // command is handled.
            poolService.Register(original);
            OnEvent<ShowSimplebarCmd>().Subscribe(x => Show(x.target));
            OnEvent<HideSimplebarCmd>().Subscribe(x => Hide(x.target));
            OnEvent<ProgressSimplebarCmd>().Subscribe(x => UpdateProgress(x.target, x.progress));

            // After a scene unloads, the bars are released back to the pool and the list cleared.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => { entities.ForEach(poolService.Release); entities.Clear(); });

            original.gameObject.SetActive(false);
        }

        private void Show(IHintable target)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].target == target) return;
            }
            var entity = poolService.Fetch(original.name) as SimplebarEntity;
            // The bar is placed once, at the target's bar position; this service does not move it
            // afterwards.
            entity.transform.position = target.GetProgressBarPosition();
            entity.SetTarget(target);
            entities.Add(entity);
        }

        private void Hide(IHintable target)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].target == target)
                {
                    poolService.Release(entities[i]);
                    // Breaking right after RemoveAt stops the loop before it reads the shifted
                    // list.
                    entities.RemoveAt(i);
                    break;
                }
            }
        }

        private void UpdateProgress(IHintable target, float progress)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].target == target)
                {
                    entities[i].UpdateProgress(progress);
                    break;
                }
            }
        }
    }
}
