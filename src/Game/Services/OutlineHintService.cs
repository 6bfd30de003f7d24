/*
 * Shows a pooled outline hint over a target on ShowOutlineHintCmd and releases it on
 * HideOutlineHintCmd, keeping at most one hint per target. The original entity is registered with
 * PoolService and then deactivated, and hints are fetched from the pool by its name. Every live
 * hint redraws its sprite when paths or resources change.
 */
namespace Game.Services
{
    using Game.Classes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using uFrame.Kernel;
    using uFrame.IOC;
    using UniRx;
    using UnityEngine;

    public class ShowOutlineHintCmd
    {
        public IOutlineHintable target;
    }

    public class HideOutlineHintCmd
    {
        public IOutlineHintable target;
    }

    public class OutlineHintService : SystemServiceMonoBehavior
    {
        [Inject]
        public PoolService poolService;

        /// <summary>
        /// Template for the pool; Fetch looks it up by its name.
        /// </summary>
        public OutlineHintEntity original;

        /// <summary>
        /// Live hints in showing order; Show's duplicate check keeps one per target.
        /// </summary>
        private List<OutlineHintEntity> entities = new List<OutlineHintEntity>();

        public override void Setup()
        {
            base.Setup();

            poolService.Register(original);
            OnEvent<ShowOutlineHintCmd>().Subscribe(x =>
            {
                Show(x.target);
            });

            OnEvent<HideOutlineHintCmd>().Subscribe(x =>
            {
                Hide(x.target);
            });

            // Any scene unload, not only game scenes, releases the entities to the pool and empties
            // the list.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x =>
            {
                entities.ForEach(poolService.Release);
                entities.Clear();
            });

            OnEvent<EventPathChanged>().Subscribe(x =>
            {
                foreach (var entity in entities)
                {
                    entity.UpdateSprite();
                }
            });

            OnEvent<EventResourcesChanged>().Subscribe(x =>
            {
                foreach (var entity in entities)
                {
                    entity.UpdateSprite();
                }
            });

            // Deactivated after registration, so the template itself stays hidden in the scene.
            original.gameObject.SetActive(false);
        }

        private void Show(IOutlineHintable target)
        {
            // A NONE hint type shows nothing and adds no entry.
            if (target.GetHintType() == eHintType.NONE)
            {
                return;
            }

            // Targets are compared by reference; a second Show for the same target keeps the first
            // hint.
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].target == target)
                {
                    return;
                }
            }

            var entity = poolService.Fetch(original.name) as OutlineHintEntity;
            // Scale and position are set once here and do not follow the target afterwards.
            entity.transform.localScale = Vector3.one * target.GetHintScale();
            entity.transform.position = target.GetOutlineHintPosition();
            entity.SetTarget(target);
            entities.Add(entity);
        }

        private void Hide(IOutlineHintable target)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].target == target)
                {
                    poolService.Release(entities[i]);
                    entities.RemoveAt(i);
                    // Stops at the first match, the only one given Show's check; an unknown target
                    // is ignored.
                    break;
                }
            }
        }      
    }
}
