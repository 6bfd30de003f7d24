// Stand-in for PlayMaker (HutongGames.PlayMaker): the base of custom state actions; whoever plays the FSM calls them.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        /// <summary>The GameObject of the FSM running the action; the setter is host-facing (whoever plays the FSM).</summary>
        public GameObject Owner { get; set; }

        /// <summary>Set by Finish; the setter is host-facing (whoever plays the FSM clears it before entering the state again).</summary>
        public bool Finished { get; set; }

        public void Finish()
        {
            Finished = true;
        }

        public virtual void Awake()
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }
    }
}
