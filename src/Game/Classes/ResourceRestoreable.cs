/*
 * Models a resource that a task uses up and that then regrows over restoreTime before it can be
 * worked again. Children are stage visuals: the last child shows READY, and the others show
 * regrowth progress. OnTaskFinished switches to RESTORE, starts the countdown and shows the
 * progress bar. OnUpdate lowers the timer and updates the bar and stage visual, and on expiry it
 * plays effects and returns to READY.
 */
using UnityEngine;
using Game;
using System.Linq;
using System.Collections.Generic;
using Game.Services;

namespace Game.Classes
{
    public class ResourceRestoreable : ResourceMapEntity
    {
        public string fxRestore;
        public string onRestoreFXEffect;
        public bool fxRestorePunch;
		/// <summary>
		/// Marks the resource as stealable; SetStealing flags an ongoing theft, which blocks work.
		/// </summary>
		public bool isStealable;
        public string readyClip;
        /// <summary>
        /// Optional anchor for GetRavenPosition; without it, the object's own position is used.
        /// </summary>
        public GameObject ravenPosition;
        public enum eState
        {
            READY,
            RESTORE
        }

        /// <summary>
        /// Current phase; in this class only OnTaskFinished and OnUpdate change it.
        /// </summary>
        public eState state;

        Transform[] stateTransforms;

        /// <summary>
        /// Seconds of regrowth left; set to restoreTime when a task finishes.
        /// </summary>
        float timeout = 0;

        bool isStealingNow;

        /// <summary>
        /// True while the restore effect is playing, so it starts once per regrowth and stops on
        /// READY.
        /// </summary>
        bool started;

        /// <summary>
        /// Counts SetState calls while stage 1 is shown; the restore effect starts only after more
        /// than 10 of them.
        /// </summary>
        int stageOneUpdates = 0;

		public void SetStealing(bool isStealingNow)
		{
			this.isStealingNow = isStealingNow;
		}
			
		public bool IsStealable()
		{
			return isStealable;
		}
        public Vector3 GetRavenPosition()
        {
            return ravenPosition != null ? ravenPosition.transform.position : transform.position;
        }

        /// <summary>
        /// The children must be collected before SetState reads them, so this order is required.
        /// </summary>
        public override void KernelLoaded()
        {
            base.KernelLoaded();
            InitializeStates();
            SetState();
        }

        public virtual void InitializeStates()
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                children.Add(child);
                children[i].gameObject.SetActive(false);
            }
            Debug.Log("Initialize transform for object: " + name);
            stateTransforms = children.ToArray();
        }

        /// <summary>
        /// READY shows only the last child, plays the ready sound, stops the restore effect if it
        /// started, and resets the stage-1 counter; RESTORE picks a child from the progress.
        /// </summary>
        public virtual void SetState()
        {
            if (state == eState.READY)
            {
                for (int i = 0; i < stateTransforms.Length; i++)
                {
                    stateTransforms[i].gameObject.SetActive(i == stateTransforms.Length - 1);
                }
                SoundManager.GetInstance().PlaySound(transform.position, readyClip);
                if (!string.IsNullOrEmpty(onRestoreFXEffect) && started)
                {
                    Publish(new StopFxCmd()
                    {
                        owner = this
                    }); 
                    started = false;
                }
                stageOneUpdates = 0;
            }
            else
            {
                if (stateTransforms == null)
                {
                    Debug.LogError("Transforms is null for: " + name);
                }
                // progress is the fraction of regrowth done. The zero guard stops division by zero when
                // restoreTime is 0.
                float progress = Mathf.Clamp01(1 - timeout / (restoreTime > 0 ? restoreTime : 0.01f));
                // Maps progress onto children 0 to N-2, leaving the last child for READY. For
                // example, with 5 children and progress = 0.5 the index is round(3 × 0.5) = 2.
                int idx = Mathf.RoundToInt((stateTransforms.Length - 2) * progress);
                for (int i = 0; i < stateTransforms.Length; i++)
                {
                    stateTransforms[i].gameObject.SetActive(i == idx);
                }
                // Counts calls made while stage 1 is shown; the restore effect starts on the 11th
                // such call, and the counter resets once it starts.
                if (idx == 1)
                {
                    stageOneUpdates++;
                }
                if ((!string.IsNullOrEmpty(onRestoreFXEffect)) && (!started) && idx == 1 && stageOneUpdates > 10)
                {
                    Publish(new PlayFXCmd()
                    {
                        fxName = onRestoreFXEffect,
                        timeout = 0,
                        owner = this,
                        position = transform.position
                    });
                    started = true;
                    stageOneUpdates = 0;

                }

            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (state == eState.RESTORE)
            {
                // Ticks only while restoring, using the scaled frame time.
                timeout -= Time.deltaTime;
                // Reaching exactly 0, or a restoreTime of 0, ends the regrowth too.
                if (timeout <= 0)
                {

                    Publish(new HideSimplebarCmd() { target = this });
                    if (!string.IsNullOrEmpty(fxRestore))
                    {

                        Publish(new PlayFXCmd()
                        {
                            fxName = fxRestore,
                            position = GetFXPosition(),
                            owner = this
                        });
                    }
                    
                    if (fxRestorePunch)
                    {
                        iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.1f));
                        gameObject.SendMessage("PunchHighlight");
                    }
                    // READY is set before SetState, so the ready visual and sound are chosen, and
                    // before CheckInputEnter, so the hint sees work available again.
                    state = eState.READY;
                    SetState();
                    CheckInputEnter();

                    if (fsm != null)
                    {
                        fsm.SendEvent("ON_RESOURCE_RESTORED");
                    }
                }
                else
                {
                    // Bar progress is the elapsed fraction; for example, 10 seconds left of 40
                    // gives 0.75.
                    Publish(new ProgressSimplebarCmd()
                    {
                        target = this,
            progress = 1 - (timeout) / restoreTime
                    });
                SetState();
                }
            }
        }

        public override bool IsWorkAvailable()
        {        
            // Work needs all three: the READY state, the entity enabled, and no theft in progress.
            return state == eState.READY && base.IsWorkAvailable() && !isStealingNow; 
        }

        public override void OnInputEnter()
        {
            if(IsWorkAvailable() || (!isEnabled && eventOnDisabled))
            {
                base.OnInputEnter();
            }
            else if (restoreTime > 0)
            {
                Publish(new ProgressSimplebarCmd()
                {
                    target = this,
                    progress = 1 - (timeout) / restoreTime
                });
            }
        }

        public override void OnInputExit()
        {
            base.OnInputExit();
        }

        public override void OnInputDown()
        {
            // Clicks during regrowth are ignored.
            if (state == eState.READY)
            {
                base.OnInputDown();
            }
        }

        /// <summary>
        /// Replaces the base finish entirely: this class never deactivates or unlinks the object
        /// and raises no goal or achievement event on finish.
        /// </summary>
        public override void OnTaskFinished()
        {
            state = eState.RESTORE;
            SetState();
            Publish(new ShowSimplebarCmd() { target = this });
            timeout = restoreTime;

            if (fsm != null)
            {
                fsm.SendEvent("ON_RESOURCE_TAKE");
            }
            CheckInputEnter();
        }



    }
}
