using HutongGames.PlayMaker;
using UnityEngine;
using uFrame.Kernel;

/// <summary>
/// After time runs out, sends SendMessageSetState with idx to go.
/// </summary>
[UIHint(UIHint.Variable)]
[Tooltip("Custom actions")]
public class Fsm_ChangeStateByTime : FsmStateAction
{
    public FsmGameObject go = new FsmGameObject();
    public FsmFloat time = new FsmFloat();
    public FsmInt idx = new FsmInt();

    public override void Reset()
    {
        base.Reset();
        go.Value = null;
        time.Value = 0;
        idx.Value = 0;
    }

    public override void OnUpdate()
    {
        if (go.Value == null) return;

        // Counts down in scaled time and writes into the FsmFloat.
        time.Value -= Time.deltaTime;
        if (time.Value < 0)
        {
            // DontRequireReceiver means no error when nothing on go handles the message.
            go.Value.SendMessage("SendMessageSetState", idx.Value, SendMessageOptions.DontRequireReceiver);
            Finish();
        }
    }
}
