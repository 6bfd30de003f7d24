// Stand-in for PlayMaker (global PlayMakerFSM): runs the state graph the host gives it and keeps the events it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    [NonSerialized]
    private List<string> sentEvents;

    [NonSerialized]
    private FsmState[] states = new FsmState[0];

    [NonSerialized]
    private FsmState current;

    /// <summary>Host-facing (not PlayMaker API): every event sent to this FSM, oldest first.</summary>
    public List<string> SentEvents
    {
        get
        {
            if (sentEvents == null)
                sentEvents = new List<string>();
            return sentEvents;
        }
    }

    /// <summary>Host-facing (not PlayMaker API): replaces the state graph; its first state is entered on the next frame.</summary>
    public void SetGraph(params FsmState[] graph)
    {
        states = graph;
        current = null;
    }

    /// <summary>The current state takes its transition for the event at once.</summary>
    public void SendEvent(string eventName)
    {
        SentEvents.Add(eventName);
        Take(eventName);
    }

    private void Update()
    {
        if (current == null && states.Length > 0)
        {
            Enter(states[0].Name);
        }
        else if (current != null)
        {
            var state = current;
            foreach (var action in state.Actions.Where(a => !a.Finished))
                action.OnUpdate();
            if (current == state)
                TakeFinished();
        }
    }

    /// <summary>Sets each action's Owner and enters it; FINISHED is taken once every action has finished.</summary>
    private void Enter(string stateName)
    {
        current = states.First(s => s.Name == stateName);
        foreach (var action in current.Actions)
        {
            action.Owner = gameObject;
            action.Finished = false;
            action.OnEnter();
        }
        TakeFinished();
    }

    private void TakeFinished()
    {
        if (current.Actions.All(a => a.Finished))
            Take("FINISHED");
    }

    /// <summary>Enters the state the current state's transition for the event leads to, if it has one.</summary>
    private void Take(string eventName)
    {
        string target;
        if (current != null && current.Transitions.TryGetValue(eventName, out target))
            Enter(target);
    }
}
