/*
 * Grants its produce resources once per DayLeftEvent while producing, unfrozen and not the target
 * of any task, and tells its fsm about once a second that it can produce. It starts BROKEN and
 * switches to PRODUCING when loaded above level 0 or when its level rises. A snowstorm freezes it
 * by setting tapCount, which shows iceGameObject; each tap spends one, and at zero the ice hides
 * and normal input returns. The fast-resources spell starts and stops an effect on it.
 */
using Assets.Game.Services;
using Game.Services;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Classes
{
    public class ProducingBuilding : BaseBuilding
    {
        public GameObject iceGameObject;
        public string specialSound;
        private int _tapCount;
        private enum eState
        {
            BROKEN,
            PRODUCING,
        }

        public Vector3 fxSpellPisionon;
        [HideInInspector]
        public Vector3 producePoint;
        private GameObject producedResource;
        private TaskService taskService;
        /// <summary>
        /// Starts as BROKEN, the enum's first member, until StartProducing runs.
        /// </summary>
        private eState state;

        public int tapCount
        {
            get
            {
                return _tapCount;
            }
            set
            {
                // Clamping keeps the count at zero or above, so the ice object is shown exactly
                // while the count is nonzero.
                _tapCount = Mathf.Clamp(value, 0, int.MaxValue);
                if (iceGameObject != null)
                {
                    if (_tapCount == 0)
                    {
                        iceGameObject.SetActive(false);
                    }
                    else
                    {
                        iceGameObject.SetActive(true);
                    }

                }
            }
        }

        private float currentTime;

        public override void OnSceneLoaded()
        {
            base.OnSceneLoaded();
            if (level > 0)
            {
                StartProducing();
            }
            // taskService is only set here, after StartProducing; the DayLeftEvent handler reads
            // it, so that event must not reach a producing building before this runs.
            taskService = uFrameKernel.Container.Resolve<TaskService>();
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            
            // Clears any freeze and hides the ice.
            tapCount = 0;
            
            this.OnEvent<DayLeftEvent>().Subscribe(x =>
            {
                if (state == eState.PRODUCING)
                {
                    if (taskService.GetTaskForTarget(this) == null)
                    {
                        if (tapCount == 0)
                        {
                            Produce();
                        }
                    }
                }
            });

            this.OnEvent<OnSpellStartedEvent>().Subscribe(mEvent =>
            {
                if (mEvent.spellType == eSpellType.FAST_RESOURCES_OUTPUT)
                {
                    var playFx = new PlayFXCmd();
                    playFx.fxName = "fx-resources-fast";
                    // An offset shorter than 0.1 counts as unset and half a unit up is used
                    // instead; for example (0.05, 0, 0) has squared length 0.0025, so the default
                    // applies.
                    playFx.position = transform.position + (fxSpellPisionon.sqrMagnitude < 0.01f ? Vector3.up / 2 : fxSpellPisionon);
                    playFx.owner = this;
                    playFx.timeout = 0;
                    Publish(playFx);
                }
            });
            this.OnEvent<OnSpellStoppedEvent>().Subscribe(mEvent =>
            {
                if (mEvent.spellType == eSpellType.FAST_RESOURCES_OUTPUT)
                {
                    var stopFx = new StopFxCmd();
                    stopFx.owner = this;
                    Publish(stopFx);
                }
            });

            // Only an unfrozen, producing building is frozen, so a second storm does not reset a
            // counter that is already running.
            this.OnEvent<StartSnowStormEvent>().Subscribe( mEvent => { if (tapCount == 0 && state == eState.PRODUCING) tapCount = mEvent.tapCount; });

        }

        public override void OnLevelIncrease()
        {
            base.OnLevelIncrease();

            if (state == eState.BROKEN)
            {
                StartProducing();
            }
        }

        public virtual void StartProducing()
        {
            state = eState.PRODUCING;
        }

        public override void OnInputDown()
        {
            if (tapCount != 0)
            {
                // ScreenToWorldPoint reads z as distance from the camera, so the hit effect
                // appears 2 units in front of it under the tap.
                var screenPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 2);
                var position = Camera.main.ScreenToWorldPoint(screenPos);
                var iceHitFx = new PlayFXCmd();
                iceHitFx.fxName = "fx-ice-hit";
                iceHitFx.owner = this;
                iceHitFx.timeout = 0;
                iceHitFx.position = position;
                Publish(iceHitFx);
                tapCount -= 1;
                Game.Services.SoundManager.GetInstance().PlaySound(position, "ice_crash");
                if (tapCount == 0)
                {
                    DisableTutorial();
                }
            }
            else
            {
                base.OnInputDown();
            }
        }

        public virtual void Produce()
        {
            // With no produce set, nothing is shown or pushed and no sound plays.
            if (produce != null && produce.Length > 0)
            {
                var showResourcesEvent = new ShowFloatResources();
                showResourcesEvent.resources = produce;
                showResourcesEvent.position = GetHintPosition();
                Publish(showResourcesEvent);
                
                var pushCmd = new PushResourcesCmd();
                pushCmd.resources = produce;
                pushCmd.isPlayerAchievement = true;
                Publish(pushCmd);
                
                if (!string.IsNullOrEmpty(specialSound))
                {
                    Game.Services.SoundManager.GetInstance().PlaySound(transform.position, specialSound);
                }
            }
        }

        private float sendEventTimeout = 0;

        public override void OnUpdate()
        {
            base.OnUpdate();
            // The timer runs in every state and is reset to zero instead of being reduced by one
            // second, so time past the threshold is dropped and sends come at least a second
            // apart.
            sendEventTimeout += Time.deltaTime;
            if (sendEventTimeout > 1f)
            {
                sendEventTimeout = 0;
                if (fsm != null && state == eState.PRODUCING)
                {
                    if (tapCount == 0)
                    {
                        // Sent at most about once a second, and only while the building is
                        // producing and not frozen.
                        fsm.SendEvent("CAN_PRODUCE");
                    }
                }
            }
        }
    }
}
