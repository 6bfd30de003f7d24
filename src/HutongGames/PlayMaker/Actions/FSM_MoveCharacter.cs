/*
 * Sends the owner's Mover toward the target object and publishes PathRemoveObjectLinkCmd for the
 * owner. The action then stays active until the Mover reports that it has no target. With no
 * target object it finishes at once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Character control")]
    [Tooltip("Move character to position")]
    public class FSM_MoveCharacter : FsmStateAction
    {
        private Game.Mover mover;

        [UIHint(UIHint.Variable)]
        [Tooltip("Target point")]
        public FsmGameObject go = new FsmGameObject();

        public override void Awake()
        {
            base.Awake();
        }

        public override void Reset()
        {
            base.Reset();
            go.Value = null;
        }

        public override void OnEnter()
        {
            if (go.Value != null)
            {
                // The owner must have a Mover component; it is looked up again on each entry.
                mover = Owner.GetComponent<Game.Mover>();
                mover.MoveTo(go.Value, 0);
                uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.PathRemoveObjectLinkCmd()
                {
                    target = mover.gameObject
                });
            }
            else Finish();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // This relies on the Mover found in OnEnter; when OnEnter finished early, no update is
            // expected.
            if (!mover.IsHaveTarget()) Finish();
        }
    }
}
