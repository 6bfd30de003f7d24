/*
 * Removes a roof at once: through its RoofEntity when it has one, otherwise by deactivating the
 * object. A null target is skipped, and the action finishes on entry.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Game.Classes;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Roofs")]
    [Tooltip("Remove roof")]
    public class FSM_RemoveRoof : FsmStateAction
    {
        [Tooltip("Roof object")]
        [UIHint(UIHint.Variable)]
        public FsmGameObject go = new FsmGameObject();

        public override void Reset()
        {
            base.Reset();
            go.Value = null;
        }

        public override void OnEnter()
        {
            if (go.Value != null)
            {
                RoofEntity roof = go.Value.GetComponent<RoofEntity>();
                if (roof != null) roof.Remove();
                else go.Value.SetActive(false);
            }
            Finish();
        }
    }
}
