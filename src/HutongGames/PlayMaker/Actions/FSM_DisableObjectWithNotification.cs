/*
 * PlayMaker action that, on entering its state, sets the owner's ResourceMapEntity isEnabled to
 * false and eventOnDisabled to true, then finishes at once.
 */
using Game.Classes;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Custom actions")]
    [UIHint(UIHint.Variable)]
    public class FSM_DisableObjectWithNotification : FsmStateAction
    {
        public override void OnEnter()
        {
            Owner.GetComponent<ResourceMapEntity>().isEnabled = false;
            Owner.GetComponent<ResourceMapEntity>().eventOnDisabled = true;
            Finish();
        }
    }
}
