/*
 * Publishes a ShowDialogueCmd for the named dialogue and finishes on entry. An empty or null name
 * skips the publish but still finishes. Unlike the tutorial actions, this one leaves addInputLayer
 * unset.
 */
using HutongGames.PlayMaker;
using uFrame.Kernel;
using UnityEngine;
using Game.Services;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialogues")]
    [Tooltip("Show dialogue")]
    public class FSM_ShowDialogue : FsmStateAction
    {
        [Tooltip("Dialogue name")]
        [UIHint(UIHint.Variable)]
        public FsmString name = new FsmString();

        public override void Reset()
        {
            base.Reset();
            name.Value = string.Empty;
        }

        public override void OnEnter()
        {
            if (!string.IsNullOrEmpty(name.Value))
                uFrame.Kernel.uFrameKernel.Instance.Publish(
                    new Game.Services.ShowDialogueCmd() { name = name.Value });
            Finish();
        }
    }
}
