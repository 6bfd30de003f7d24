/*
 * Plays a named sound once, a set time after the state is entered, and then finishes. OnEnter
 * resets the countdown and finds the Entity on go. OnUpdate counts down in scaled time and calls
 * the SoundManager once the remaining time drops below zero. OnUpdate does nothing while no Entity
 * has been found.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[UIHint(UIHint.Variable)]
[Tooltip("Custom actions")]
public class FSM_PlaySound : FsmStateAction
{
    private Game.Entity entity;
    private float timeLeft;

    public FsmGameObject go = new FsmGameObject();
    public FsmFloat time = new FsmFloat();
    public FsmString soundName = new FsmString();
    public FsmVector3 soundPosition = new FsmVector3();

    public override void Reset()
    {
        base.Reset();
        go.Value = null;
        time.Value = 0;
        soundName.Value = null;
    }

    public override void OnUpdate()
    {
        if (entity == null) return;

        // The countdown starts from time on each entry and leaves the FsmFloat as it was.
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            Vector3 position;

            // Here "set" means a nonzero length, so the world origin itself can't be chosen as a
            // sound position.
            if (soundPosition.Value.sqrMagnitude > 0) position = soundPosition.Value;
            else position = entity.transform.position;

            // Played at position: soundPosition when set, else go's position.
            Game.Services.SoundManager.GetInstance().PlaySound(position,
                soundName.Value, false, -1f);

            Finish();
        }
    }

    public override void OnEnter()
    {
        timeLeft = time.Value;
        if (go.Value != null)
        {
            entity = go.Value.GetComponent<Game.Entity>();
        }
    }
}
