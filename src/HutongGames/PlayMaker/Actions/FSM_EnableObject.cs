/*
 * PlayMaker action that, on entering its state, sets isEnabled to true and eventOnDisabled to
 * false on the ResourceMapEntity of the configured gameObject variable, not the owner, then
 * finishes at once.
 */
using Game.Classes;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Custom actions")]
    [UIHint(UIHint.Variable)]
    public class FSM_EnableObject : FsmStateAction
    {
        public FsmGameObject gameObject = new FsmGameObject();

        public override void OnEnter()
        {
            gameObject.Value.GetComponent<ResourceMapEntity>().isEnabled = true;
            gameObject.Value.GetComponent<ResourceMapEntity>().eventOnDisabled = false;
            Finish();
        }
    }
}
