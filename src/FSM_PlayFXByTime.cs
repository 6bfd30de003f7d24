/*
 * Fires a visual effect once, a set time after the state is entered, and then finishes. OnEnter
 * resets the countdown from time and looks up the Entity on go. OnUpdate counts down in scaled
 * time and, once the remaining time drops below zero, publishes a PlayFXCmd through that entity.
 * OnUpdate does nothing while no Entity has been found.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Game;
using Game.Services;

[UIHint(UIHint.Variable)]
[Tooltip("Custom actions")]
public class FSM_PlayFXByTime : FsmStateAction
{
    private Entity entity;
    private float timeLeft;

    public FsmGameObject go = new FsmGameObject();
    public FsmFloat time = new FsmFloat();
    public FsmString fxName = new FsmString();
    public FsmVector3 fxPosition = new FsmVector3();

    public override void Reset()
    {
        base.Reset();
        go.Value = null;
        time.Value = 0;
        fxName.Value = null;
    }

    public override void OnUpdate()
    {
        if (entity == null) return;

        // The countdown starts from time on each entry and leaves the FsmFloat as it was.
        timeLeft -= Time.deltaTime;
        // The test is strictly below zero, so with time 0 the effect fires on the first frame that
        // has a positive deltaTime.
        if (timeLeft < 0)
        {
            Vector3 position;

            // A zero vector counts as unset, so a position exactly at the origin falls back to the
            // entity's own position.
            if (fxPosition.Value.sqrMagnitude > 0) position = fxPosition.Value;
            else position = entity.transform.position;

            entity.Publish(new PlayFXCmd()
            {
                owner = entity,
                fxName = fxName.Value,
                position = position
            });

            Finish();
        }
    }

    public override void OnEnter()
    {
        timeLeft = time.Value;
        if (go.Value != null)
        {
            entity = go.Value.GetComponent<Entity>();
        }
    }
}
