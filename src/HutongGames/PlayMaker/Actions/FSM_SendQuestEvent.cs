/*
 * Publishes a GoalEventCmd that carries the ev string through the kernel, then finishes on entry;
 * an empty ev is still sent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Quests")]
    [Tooltip("Trigger a quest event")]
    public class FSM_SendQuestEvent : FsmStateAction
    {
        [Tooltip("Custom event to send")]
        [UIHint(UIHint.Variable)]
        public FsmString ev = new FsmString();

        public override void Reset()
        {
            base.Reset();
            ev.Value = string.Empty;
        }

        public override void OnEnter()
        {
            uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.GoalEventCmd() { ev = this.ev.Value });
            Finish();
        }
    }
}
