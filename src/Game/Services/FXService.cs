/*
 * Plays pooled effects on PlayFXCmd and returns them to the pool when their timeout passes or they
 * stop playing. StopFxCmd returns those of one owner, and a scene unload returns all of them.
 * Setup registers each prototype with the PoolService and hides it, so later fetches by name can
 * succeed. Each fetched effect is tracked in an Effect record with its start time and frame.
 * Update and both stop handlers go through ReleaseWhere, which releases the matching records and
 * drops them from the list.
 */
using System;
using System.Collections.Generic;
using Game.Classes;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// A timeout of 0 keeps the effect until it stops playing or its owner stops it.
    /// </summary>
    public class PlayFXCmd
    {
        public string fxName;
        public Vector3 position;
        public Entity owner;
        public float timeout;
    }

    public class StopFxCmd
    {
        public Entity owner;
    }

    /// <summary>
    /// Plays pooled effects fetched by the prototype's name.
    /// </summary>
    public class FXService : SystemServiceMonoBehavior
    {
        /// <summary>
        /// Tracking record for one running effect: start holds Time.time and frame holds
        /// Time.frameCount at the moment it was played.
        /// </summary>
        private class Effect
        {
            public FXEntity fx;
            public float timeout;
            public float start;
            public int frame;
        }

        [Inject]
        public PoolService poolService;

        public FXEntity[] prototypes = new FXEntity[0];

        private List<Effect> effects = new List<Effect>();

        public override void Setup()
        {
            base.Setup();
            foreach (var prototype in prototypes)
            {
                poolService.Register(prototype);
                prototype.gameObject.SetActive(false);
            }
            OnEvent<PlayFXCmd>().Subscribe(x => Play(x));
            // A null owner in the command matches the effects that were played without an owner.
            OnEvent<StopFxCmd>().Subscribe(x => ReleaseWhere(e => e.fx.owner == x.owner));
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => ReleaseWhere(e => true));
        }

        private void Play(PlayFXCmd cmd)
        {
            var fx = poolService.Fetch(cmd.fxName) as FXEntity;
            if (fx == null)
            {
                Debug.LogWarning("[fx] no effect named " + cmd.fxName);
                return;
            }
            fx.transform.position = cmd.position;
            fx.owner = cmd.owner;
            effects.Add(new Effect { fx = fx, timeout = cmd.timeout, start = Time.time, frame = Time.frameCount });
        }

        /// <summary>
        /// An effect without a timeout is checked from the frame after it started, once its
        /// particles exist.
        /// </summary>
        public void Update()
        {
            // With timeout 2 and start 10, the effect is released on the first frame where
            // Time.time reaches 12.
            ReleaseWhere(e => e.timeout > 0 ? Time.time - e.start >= e.timeout : Time.frameCount > e.frame && !e.fx.IsPlaying());
        }

        private void ReleaseWhere(Predicate<Effect> match)
        {
            // Walks backwards so that RemoveAt does not shift the indices still to be visited.
            for (int i = effects.Count - 1; i >= 0; i--)
            {
                if (match(effects[i]))
                {
                    poolService.Release(effects[i].fx);
                    effects.RemoveAt(i);
                }
            }
        }
    }
}
