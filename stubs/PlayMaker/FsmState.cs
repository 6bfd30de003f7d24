// Stand-in for PlayMaker (HutongGames.PlayMaker): HOST-FACING, a state of a PlayMakerFSM graph as the host builds it
// (PlayMaker keeps graphs as editor assets): its actions and its transitions, event name to state name.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

        public FsmState(string name, params FsmStateAction[] actions)
        {
            Name = name;
            Actions = actions;
        }

        public string Name { get; private set; }

        public FsmStateAction[] Actions { get; private set; }
    }
}
