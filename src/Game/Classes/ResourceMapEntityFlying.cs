/*
 * Makes a resource that, once its task finishes, shrinks, drifts toward the worker who did it and
 * fades out, then deactivates. OnTaskFinished turns on a lerp state that OnUpdate drives each
 * frame; if no worker is found, the object deactivates at once.
 */
using UnityEngine;
using Game;
using Game.Services;

namespace Game.Classes
{
    public class ResourceMapEntityFlying : ResourceMapEntity
    {
        [HideInInspector]
        public bool isLerpState;
        [HideInInspector]
        public SpriteRenderer sprite;
        [HideInInspector]
        public Transform lerpTransform;

        [HideInInspector]
        public float lerpTimeout = 1;

        public override void Awake()
        {
            base.Awake();
            // Deactivation is handled by this class instead, after the fly-to-worker animation.
            deactivateOnFinished = false;
            sprite = GetComponentInChildren<SpriteRenderer>();
        }

        public override void OnInputDown()
        {
            // Blocks further clicks once the task has completed.
            if (!isTaskCompleted)
            {
                base.OnInputDown();
            }
        }

        public override void OnTaskFinished()
        {
            base.OnTaskFinished();
            Publish(new PlayFXCmd()
            {
                position = transform.position,
                fxName = "fx-resources-gold"
            });

            WorkerEntity[] workers = uFrame.Kernel.uFrameKernel.Container.Resolve<WorkerManager>().GetWorkersForTaskTarget(this);
            // Follows the first worker assigned to this target.
            if (workers.Length > 0)
            {
                isLerpState = true;
                lerpTransform = workers[0].transform;
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.3f, "time", 1f));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (isLerpState)
            {
                // The timer falls at twice the frame time, so starting from 1 it lasts about half
                // a second; it also serves as the sprite alpha for the fade.
                lerpTimeout -= Time.deltaTime * 2;
                if (lerpTimeout < 0)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    // Moves a fraction of the remaining distance each frame, so the object eases
                    // toward the worker's current position.
                    transform.position = Vector3.Lerp(transform.position, lerpTransform.position, Time.deltaTime * 2); 
                    sprite.color = new Color(1, 1, 1, lerpTimeout);
                }
            }
        }
    }
}
