/*
 * Works like ResourceRepairable but allows one more step, so every child index still counts as
 * work, and hides the object when the final step finishes.
 */
using UnityEngine;
using Game.Services;
using UniRx;

namespace Game.Classes
{
    public class ResourceStepEntity : ResourceRepairable
    {
        public override void Awake()
        {
            base.Awake();
            deactivateOnFinished = true;
        }

        protected override bool IsHaveNextState()
        {
            return level < stateTransforms.Length;

        }

    }
}
