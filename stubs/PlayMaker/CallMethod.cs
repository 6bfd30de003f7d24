// Stand-in for PlayMaker's stock Call Method action: calls a public method of a behaviour with the given arguments, then finishes.
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class CallMethod : FsmStateAction
    {
        public Component behaviour;
        public FsmString methodName = new FsmString();
        public object[] parameters = new object[0];

        public override void OnEnter()
        {
            behaviour.GetType().GetMethod(methodName.Value, parameters.Select(p => p.GetType()).ToArray()).Invoke(behaviour, parameters);
            Finish();
        }
    }
}
