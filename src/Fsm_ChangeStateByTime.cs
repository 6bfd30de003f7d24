/*
 * Waits time seconds after the state is entered, then sends SendMessageSetState with idx to go and
 * finishes; no error is raised if no component handles that message. While go is null the
 * countdown is paused, because OnUpdate returns before it subtracts.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using uFrame.Kernel;

[UIHint(UIHint.Variable)]
[Tooltip("Custom actions")]
public class Fsm_ChangeStateByTime : FsmStateAction
{
    public FsmGameObject go = new FsmGameObject();
    public FsmFloat time = new FsmFloat();
    public FsmInt idx = new FsmInt();

    private float timeLeft;

    public override void Reset()
    {
        base.Reset();
        go.Value = null;
        time.Value = 0;
        idx.Value = 0;
    }

    public override void OnEnter()
    {
        timeLeft = time.Value;
    }

    public override void OnUpdate()
    {
        if (go.Value == null) return;

        // Counts down in scaled time from time on each entry; the FsmFloat is left as it was.
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            go.Value.SendMessage("SendMessageSetState", idx.Value, SendMessageOptions.DontRequireReceiver);
            Finish();
        }
    }
}
