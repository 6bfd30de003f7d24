/*
 * Hands a delayed roof fade to LevelRuleController, which waits maxWaitTimeout seconds, fades the
 * SpriteRenderer's cutoff over maxTimeout seconds and then deactivates the object. The action
 * finishes as soon as the fade is handed off.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using uFrame.Kernel;
using Game;
using Game.Services;
using Game.Utils;

namespace HutongGames.PlayMaker.Actions
{
    [UIHint(UIHint.Variable)]
    [Tooltip("Custom actions")]
    public class FSM_RemoveRoofByTime : FsmStateAction
    {
        private SpriteRenderer renderer;

        private float timeout;
        private float waitTimeout;

        public FsmGameObject fsmGameObject = new FsmGameObject();
        public FsmFloat maxTimeout = new FsmFloat();
        public FsmFloat maxWaitTimeout = new FsmFloat();

        public override void OnEnter()
        {
            if (fsmGameObject.Value != null)
            {
                renderer = fsmGameObject.Value.GetComponent<SpriteRenderer>();
            }

            timeout = maxTimeout.Value;
            waitTimeout = maxWaitTimeout.Value;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Without a SpriteRenderer on the object, the action stays active and no fade is
            // started.
            if (renderer != null)
            {
                uFrameKernel.Container.Resolve<LevelRuleController>().RemoveRoof(fsmGameObject.Value, renderer, waitTimeout, timeout);
                Finish();
            }
        }
    }
}
