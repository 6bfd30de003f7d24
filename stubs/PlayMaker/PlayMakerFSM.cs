// Stand-in for PlayMaker (global PlayMakerFSM): the state graph is the host's asset; the component keeps the events it was sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    [NonSerialized]
    private List<string> sentEvents;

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

    public void SendEvent(string eventName)
    {
        SentEvents.Add(eventName);
    }
}
