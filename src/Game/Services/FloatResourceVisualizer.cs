/*
 * Shows floating labels for resource changes and for plain text. Each command fetches pooled
 * entities, places them and starts a coroutine that lifts them at riseSpeed units per second for
 * lifeTime seconds, then releases them. The entities list holds every label that is still rising.
 * HideAll, which runs on scene unload, uses that list to stop every coroutine and release all the
 * labels at once.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Classes;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Services
{
    public class ShowFloatResources
    {
        public Resource[] resources;
        public Vector3 position;
    }

    public class ShowFloatText
    {
        public string text;
        public Vector3 position;
    }

    /// <summary>
    /// Pooled labels that rise from a point and are released after lifeTime seconds; several
    /// resources are stacked one spacing apart.
    /// </summary>
    public class FloatResourceVisualizer : SystemServiceMonoBehavior
    {
        [Inject]
        public PoolService poolService;

        public FloatResourceEntity resourceOriginal;
        public FloatTextEntity textOriginal;

        public float lifeTime = 1.5f;
        public float riseSpeed = 1f;
        public float spacing = 0.5f;

        private List<Entity> entities = new List<Entity>();

        public override void Setup()
        {
            base.Setup();
            poolService.Register(resourceOriginal);
            poolService.Register(textOriginal);
            OnEvent<ShowFloatResources>().Subscribe(x =>
            {
                // Expects a non-null array. The i-th label starts spacing times i above the point,
                // so with spacing 0.5 the third label sits 1 unit up.
                for (int i = 0; i < x.resources.Length; i++)
                {
                    var entity = poolService.Fetch(resourceOriginal.name) as FloatResourceEntity;
                    entity.Setup(x.resources[i]);
                    Rise(entity, x.position + Vector3.up * (spacing * i));
                }
            });
            OnEvent<ShowFloatText>().Subscribe(x =>
            {
                var entity = poolService.Fetch(textOriginal.name) as FloatTextEntity;
                entity.Setup(x.text);
                Rise(entity, x.position);
            });
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => HideAll());
            resourceOriginal.gameObject.SetActive(false);
            textOriginal.gameObject.SetActive(false);
        }

        public void HideAll()
        {
            // Stopping the coroutines first keeps a running _Rise from releasing an entity a
            // second time after the list is cleared.
            StopAllCoroutines();
            foreach (var entity in entities)
            {
                poolService.Release(entity);
            }
            entities.Clear();
        }

        private void Rise(Entity entity, Vector3 position)
        {
            entity.transform.position = position;
            entities.Add(entity);
            StartCoroutine(_Rise(entity));
        }

        private IEnumerator _Rise(Entity entity)
        {
            // Time is summed from frame deltas, so with lifeTime 1.5 and riseSpeed 1 a label ends
            // about 1.5 units above where it started.
            for (float time = 0f; time < lifeTime; time += Time.deltaTime)
            {
                entity.transform.position += Vector3.up * (riseSpeed * Time.deltaTime);
                yield return null;
            }
            entities.Remove(entity);
            poolService.Release(entity);
        }
    }
}
