/*
 * Defines a clickable map object that workers can be sent to work on, tying input, a task system
 * reached through published commands, hints, effects and tutorial locking together. Pointer enter
 * publishes a task request and asks for hint and outline displays when the request returns no task
 * or a finished one; pointer down requests a task and then pushes one. The task system reports
 * back through OnTaskStatus and OnTaskProgress, which show markers, effects and a progress bar.
 * FINISHED runs OnTaskFinished, which raises goal and achievement events, unlinks the object from
 * the path, may deactivate it and re-checks the pointer.
 */
using UnityEngine;
using UniRx;
using System;
using Game.Interfaces;
using Game.Services;


namespace Game.Classes
{
    public class ResourceMapEntity : MapEntity, IHintable, IOutlineHintable, ITaskTarget
    {
        /// <summary>
        /// Bounds, in seconds, of the random interval between attention highlights; Awake draws the
        /// interval and every expiry draws it again, so a highlight is tried somewhere between 7
        /// and 15 seconds apart.
        /// </summary>
        const float min_ah_timeout_c = 7;
        const float max_ah_timeout_c = 15;

        /// <summary>
        /// Countdown to the next highlight attempt, lowered by frame time in Update.
        /// </summary>
        [HideInInspector]
        public float ah_timeout;

        /// <summary>
        /// Lets a scene turn off the periodic highlight; IsNeedHighlight checks it as its last
        /// condition.
        /// </summary>
        public bool isHighlightingAvailable = true;

        /// <summary>
        /// Set when the task reaches RUNNING and cleared at the end of OnTaskFinished, so the
        /// repair effect and text appear only for a task that actually ran, not when OnTaskFinished
        /// is called directly as ResourceRepairable does on path load.
        /// </summary>
        bool isNeedShowRepairText;
       
        /// <summary>
        /// Localisation key shown as floating text after a finished task; LoadConfig overwrites it
        /// only when config gives a non-empty value.
        /// </summary>
        [HideInInspector]
        public string repairText = string.Empty;
        [HideInInspector]
        public WorkerEntity.eWorkerType workerType;
        [HideInInspector]
        public int workerCount = 1;
        /// <summary>
        /// Duration passed to effects as their timeout; LoadConfig reads it from the actiontime key
        /// with a default of 0, and a value above 1 turns on the progress bar.
        /// </summary>
        [HideInInspector]
        public float interactCount = 1;
        /// <summary>
        /// Read from the actionidx config key as an int and stored as a float; GetInteractAction
        /// returns it.
        /// </summary>
        [HideInInspector]
        public float interactAction = 0;
        /// <summary>
        /// Resource lists that LoadConfig replaces; they start as empty arrays, so the getters
        /// return an empty array rather than null until LoadConfig runs.
        /// </summary>
        [HideInInspector]
        public Resource[] require = new Resource[0];
        [HideInInspector]
        public Resource[] produce = new Resource[0];
        [HideInInspector]
        public Resource[] willProduce = new Resource[0];
        /// <summary>
        /// Regrowth time used by ResourceRestoreable; read from config with a default of 1.
        /// </summary>
        [HideInInspector]
        public float restoreTime;
        /// <summary>
        /// Local-space offsets that the matching getters turn into world positions with
        /// TransformPoint, so markers, hints, bars and effects follow the object's position,
        /// rotation and scale.
        /// </summary>
        [HideInInspector]
        public Vector3 taskMarkerOffset;
        [HideInInspector]
        public Vector3 hintPointOffset;
        [HideInInspector]
        public Vector3 progressBarPointOffset;
        [HideInInspector]
        public Vector3 fxPointOffset;

        /// <summary>
        /// When true, OnTaskFinished hides the whole GameObject; ResourceMapEntityFlying and
        /// ResourceRepairable turn it off in Awake.
        /// </summary>
        public bool deactivateOnFinished = true;
        /// <summary>
        /// Controls whether OnTaskFinished publishes the path-unlink command.
        /// </summary>
        protected bool removeFromPathOnFinished = true;
        /// <summary>
        /// Controls the small scale punch on a click that got no task back.
        /// </summary>
        protected bool punchScaleOnClick = true;

        /// <summary>
        /// Resolved in KernelLoaded; OnTaskStatus uses it on RUNNING to check for the fast-work
        /// spell, so the kernel must have loaded before any task runs.
        /// </summary>
        private SpellService spellService;
        protected bool usedByWorker = false;
        /// <summary>
        /// Optional PlayMaker state machine on the same object, fetched in Awake; each use checks
        /// it for null before sending a named event.
        /// </summary>
        protected PlayMakerFSM fsm;

        /// <summary>
        /// Effect names, where an empty or null name skips that effect: fxProgress plays while the
        /// task runs and is stopped on finish, and fxProgressSpell plays alongside it while the
        /// fast-work spell is active.
        /// </summary>
        public string fxProgress;
        public string fxProgressSpell;

        /// <summary>
        /// Effect played once at the effect position when the task finishes.
        /// </summary>
        public string fxFinished;
        /// <summary>
        /// Master switch read by IsWorkAvailable and the input handlers; ToggleEnabled sets it.
        /// </summary>
        public bool isEnabled = true;

        /// <summary>
        /// Localisation keys for the tooltip sections, defaulting to id plus a suffix; for example,
        /// id tree gives tree.require.
        /// </summary>
        string requireHeader;
        string produceHeader;
        string willProduceHeader;
        private string stackHeader;
		/// <summary>
		/// Lazily created identifier returned by GetGuid; it is a separate value from the guid
		/// member compared against events.
		/// </summary>
		private string mGuid;
        /// <summary>
        /// When true, a disabled entity still reacts to pointer enter, and a click on it sends
        /// OnInputDownDisabled to its components.
        /// </summary>
        public bool eventOnDisabled;
        
		public float hintScale = 1f;
        /// <summary>
        /// Set by OnTaskFinished; ResourceMapEntityFlying reads it to ignore further clicks.
        /// </summary>
        protected bool isTaskCompleted;

       
        /// <summary>
        /// Resolves the service from the kernel container on first access and caches it for later
        /// calls.
        /// </summary>
        public TutorialService TutorialService
        {
            get {
                if (_tutorialService == null) {
                    _tutorialService = uFrame.Kernel.uFrameKernel.Container.Resolve<TutorialService>();
                }
                return _tutorialService;  
            }
        }

        /// <summary>
        /// Resolved and cached on first access, like TutorialService.
        /// </summary>
        public Game.Services.HelperService HelperService
        {
            get {
                if (_helperService == null) {
                    _helperService = uFrame.Kernel.uFrameKernel.Container.Resolve<Game.Services.HelperService>();
                }
                return _helperService;
            }
        }
        private TutorialService _tutorialService;
        private Game.Services.HelperService _helperService;
		
		/// <summary>
		/// Returned by GetHintType; NONE unless set in the inspector.
		/// </summary>
		public Services.eHintType hintType = Game.Services.eHintType.NONE;

        /// <summary>
        /// Starts the highlight timer, adds a Highlighter component and subscribes to resource,
        /// path, collider and arrow events.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            this.ah_timeout = UnityEngine.Random.Range (min_ah_timeout_c, max_ah_timeout_c);
            fsm = GetComponent<PlayMakerFSM>();
            gameObject.AddComponent<Game.Components.Highlighter>();
            OnEvent<EventResourcesChanged>().Subscribe(x => OnResourcesChanged());
            OnEvent<EventPathLoaded>().Subscribe(x => OnPathLoaded());
            // Toggles child colliders, including those on inactive children, on every entity
            // except the one whose guid matches; DisableTutorial publishes this event with enabled
            // true to restore the colliders of the other entities.
            OnEvent<SetEnableEvent>().Subscribe(x => {
                // The matching entity keeps its colliders as they are; only the other entities
                // change.
                if (this.guid == x.guid) {
                    return ;
                }
                Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
                foreach (Collider2D collider in colliders)
                {
                    collider.enabled = x.enabled;
                }
            });
            // Acts only on the entity whose guid matches the event.
            OnEvent<SetArrorEvent>().Subscribe(x => {
                if (this.guid == x.guid) {
                    var worldSprites = GetComponentsInChildren<SpriteRenderer>(true);

                    // When enabled is false the arrow is shown, and the non-UI sprites move to the
                    // Top sorting layer; when enabled is true they return to Default and the arrow
                    // is hidden.
                    if (!x.enabled) {
                        foreach (SpriteRenderer sprite in worldSprites) {
                            if (sprite.sortingLayerName != "SpriteUI") {
                                sprite.sortingLayerName = "Top";
                            }
                        }
                        this.HelperService.ShowArrow(this.guid, this);
                    }
                    else {
                        foreach (SpriteRenderer sprite in worldSprites) {
                            if (sprite.sortingLayerName != "SpriteUI") {
                                sprite.sortingLayerName = "Default";
                            }
                        }
                        this.HelperService.HideArrow(this.guid);
                    }
                    
                }
            });
        }

        /// <summary>
        /// When the countdown passes zero, a highlight plays only if IsNeedHighlight agrees, and
        /// the timer is redrawn either way, so the check recurs every 7 to 15 seconds.
        /// </summary>
        public override void Update()
        {
            base.Update();
            ah_timeout -= Time.deltaTime;
            if (ah_timeout < 0) {
                if (IsNeedHighlight ()) {
                    this.AnimateShaderHighlight();
                }
                this.ah_timeout = UnityEngine.Random.Range (min_ah_timeout_c, max_ah_timeout_c);
            }
        }

        /// <summary>
        /// A highlight needs a non-empty guid, available work, the flag on, and a type other than
        /// the listed building and enemy subclasses.
        /// </summary>
        public virtual bool IsNeedHighlight()
        {
            return !string.IsNullOrEmpty(guid) && IsWorkAvailable() && !(this is ProducingBuilding) && !(this is MineBuilding) && !(this is LivingBuilding) && !(this is BaseEnemy) && isHighlightingAvailable;
        }


        public void OnResourcesChanged()
        {
          
        }

        /// <summary>
        /// Called on EventPathLoaded; does nothing here, and ResourceRepairable overrides it to
        /// finish an entity that has no further state.
        /// </summary>
        public virtual void OnPathLoaded()
        {
           
        }


        /// <summary>
        /// Generates the identifier on the first call and returns the same value after that.
        /// </summary>
        public string GetGuid()
        {
            if (string.IsNullOrEmpty(mGuid))
            {
                mGuid = Guid.NewGuid().ToString();
            }

            return mGuid;
        }



        /// <summary>
        /// Base availability is just isEnabled; subclasses add their own conditions to it.
        /// </summary>
        public virtual bool IsWorkAvailable()
        {
            return isEnabled;
        }

        /// <summary>
        /// Reads the entity's settings after the base config load. The worker type is parsed
        /// case-insensitively, so worker and WORKER map to the same value, and Enum.Parse throws if
        /// the name matches no member.
        /// </summary>
        public override void LoadConfig()
        {
            base.LoadConfig();

            workerType = (WorkerEntity.eWorkerType)Enum.Parse(typeof(WorkerEntity.eWorkerType), config.GetString("workertype", "WORKER"), true);
            string tmpRepairText = config.GetString("repairtext", string.Empty);
            if (!string.IsNullOrEmpty(tmpRepairText))
                repairText = tmpRepairText;
            workerCount = config.GetInt("workercount", 1);
            // The action index is read as an int and the duration as a float; both default to 0
            // when the key is absent.
            interactAction = config.GetInt("actionidx", 0);
            interactCount = config.GetFloat("actiontime", 0);

            require = config.GetResources("require");
            produce = config.GetResources("produce");
            willProduce = config.GetResources("willproduce");
            restoreTime = config.GetFloat("restoretime", 1);

            requireHeader = config.GetString("requireheader", id + ".require");
            produceHeader = config.GetString("produceheader", id + ".produce");
            willProduceHeader = config.GetString("willproduceheader", id + ".willproduce");

            stackHeader = config.GetString("stackheader", id + ".stack");
        }

        /// <summary>
        /// Resolves SpellService once the kernel has loaded; OnTaskStatus depends on it.
        /// </summary>
        public override void KernelLoaded()
        {
            base.KernelLoaded ();
            spellService = uFrame.Kernel.uFrameKernel.Container.Resolve<SpellService> ();
        }

        /// <summary>
        /// Returns true as soon as any requested type appears in produce, matching by type only and
        /// ignoring counts. For example, asking for types [A, B] against produce [B] returns true;
        /// an empty request or a null produce gives false.
        /// </summary>
        public bool CanProduce(Resource[] resources)
        {
            if(produce != null)
            {
                for(int i = 0; i < resources.Length; i++)
                {
                    for(int j = 0; j < produce.Length; j++)
                    {
                        if(resources[i].Type == produce[j].Type)
                            return true;
                    }
                }
            }

            return false;
        }

        public void ToggleEnabled(bool flag)
        {
            isEnabled = flag;
        }

        /// <summary>
        /// Pointer enter works when the entity is enabled, or when it is disabled but
        /// eventOnDisabled is set. It publishes a task request that a handler can fill in through
        /// task.result, and shows hints only when no task comes back or the returned task is
        /// finished, so an active task suppresses the tooltip.
        /// </summary>
        public override void OnInputEnter()
        {

            if (isEnabled || eventOnDisabled)
            {
                base.OnInputEnter();

                var task = new RequestTaskCmd() {
                    taskTarget = this
                };
                Publish(task);
                if (task.result == null || task.result.status == Task.eTaskStatus.FINISHED)
                {
                    Publish(new ShowHintCmd() {
                            target = this
                        });
                    Publish(new ShowOutlineHintCmd() {
                        target = this
                        });
                }
            }
        }

        /// <summary>
        /// Hides both kinds of hint unconditionally, so leaving always clears what entering showed.
        /// </summary>
        public override void OnInputExit()
        {
            base.OnInputExit();

            Publish(new HideHintCmd() {
                    target = this
                });
            Publish(new HideOutlineHintCmd() {
                    target = this
                });
        }

        /// <summary>
        /// A click first publishes a task request to learn whether a task already exists, and only
        /// when none comes back does the object punch its scale. PushTaskCmd is published either
        /// way, and the task system decides what to do with it. A disabled entity sends
        /// OnInputDownDisabled only if eventOnDisabled is set, and the tutorial check runs on every
        /// click.
        /// </summary>
        public override void OnInputDown()
        {
            if (isEnabled)
            {
                var task = new RequestTaskCmd() {
                    taskTarget = this
                };
                Publish(task);

                if (task.result == null && punchScaleOnClick) {
                    iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.1f));
                }

                Publish(new PushTaskCmd() {
                        taskTarget = this
                    });
            }
            else
            {
                if(eventOnDisabled)
                    gameObject.SendMessage("OnInputDownDisabled", SendMessageOptions.DontRequireReceiver);
            }
            this.DisableTutorialOnMouse(false);
        }
        /// <summary>
        /// Receiver for the OnInputDownDisabled message; it does nothing in this class.
        /// </summary>
        public void OnInputDownDisabled()
        {

        }

        /// <summary>
        /// A right click cancels any task on this target and lets the tutorial advance if it is
        /// waiting for the right button.
        /// </summary>
        public override void OnInputDownAlternate()
        {
            //cancel work task if any
            Publish(new CancelTaskCmd() {
                taskTarget = this
                });

            this.DisableTutorialOnMouse(true);
        }

        /// <summary>
        /// Header and description are looked up by the keys id.header and id.description.
        /// </summary>
        public virtual string GetHeader()
        {
            return TR._(id + ".header");
        }

        public virtual string GetDescription()
        {
            return TR._(id + ".description");
        }

        public virtual Resource[] GetRequire()
        {
            return require;
        }

        public virtual Resource[] GetProduce()
        {
            return produce;
        }

        public virtual Resource[] GetWillProduce()
        {
            return willProduce;
        }

        /// <summary>
        /// The base class has no stack, so it returns an empty array rather than null.
        /// </summary>
        public virtual Resource[] GetStack()
        {
            return new Resource[] { };
        }

        /// <summary>
        /// These translate the header keys that LoadConfig chose.
        /// </summary>
        public virtual string GetRequireString()
        {
            return TR._(requireHeader);
        }

        public virtual string GetProduceString()
        {
            return TR._(produceHeader);
        }

        public virtual string GetWillProduceString()
        {
            return TR._(willProduceHeader);
        }

        public virtual string GetStackString()
        {
            return TR._(stackHeader);
        }

        public virtual Vector3 GetHintPosition()
        {
            return transform.TransformPoint(hintPointOffset);
        }

        public virtual Vector3 GetProgressBarPosition()
        {
            return transform.TransformPoint(progressBarPointOffset);
        }
        
        public virtual Vector3 GetFXPosition()
        {
            // The result is moved 5 units toward negative z on top of the transformed offset.
            return transform.TransformPoint(fxPointOffset) + Vector3.back * 5;
        }

        public WorkerEntity.eWorkerType GetWorkerType()
        {
            return workerType;
        }

        public int GetWorkerCount()
        {
            return workerCount;
        }

        /// <summary>
        /// Reacts to the task status the task system reports. PENDING shows the task marker and
        /// hides the hints. RUNNING plays the progress effects, replaces the marker with a bar when
        /// the duration exceeds 1 and notifies the state machine. CANCELLED only hides the marker,
        /// and FINISHED stops effects and hides the bar before handing over to OnTaskFinished.
        /// </summary>
        public virtual void OnTaskStatus(Task.eTaskStatus taskStatus)
        {
            switch (taskStatus)
            {
                case Task.eTaskStatus.PENDING:
                    {
                        Publish(new ShowTaskMarkerCmd() {
                                        target = this
                            });
                        
                        Publish(new HideHintCmd() {
                                        target = this
                            });
                      
                        
                        Publish(new HideOutlineHintCmd() {
                                        target = this
                            });

                        break;
                    }
                // These states need no visual change.
                case Task.eTaskStatus.PREPARING:
                case Task.eTaskStatus.WAITING_OTHERS:
                    {
                        break;
                    }
                case Task.eTaskStatus.RUNNING:
                    {
                        // Records that real work happened, which allows the repair text when the
                        // task finishes.
                        isNeedShowRepairText = true;

                        if (!string.IsNullOrEmpty(fxProgress)) {
                            Publish(new PlayFXCmd() {
                                                fxName = fxProgress,
                                                position = GetFXPosition(),
                                                timeout = GetInteractCount(),
                                                owner = this
                                            });
                        }
                        
                        // The spell effect plays in addition to fxProgress, with the same
                        // duration.
                        if (!string.IsNullOrEmpty(fxProgressSpell) && spellService.IsSpellRunning(Services.eSpellType.WORK_FAST)) {
                            Publish(new PlayFXCmd() {
                                                fxName = fxProgressSpell,
                                                position = GetFXPosition(),
                                                timeout = GetInteractCount(),
                                                owner = this
                                            });
                         }

                        Publish(new HideTaskMarkerCmd() {
                                        target = this
                            });

                        // A duration of 1 or less gets no bar; FINISHED and OnTaskProgress use the
                        // same test, so the bar is shown, updated and hidden consistently.
                        if (GetInteractCount() > 1) {
                            Publish(new ShowSimplebarCmd() {
                                            target = this
                                });
                        }

                        if (null != fsm) {
                            fsm.SendEvent ("TASK_RUNNING");
                        }
                        break;
                    }
                case Task.eTaskStatus.CANCELLED: {

                        Publish(new HideTaskMarkerCmd {
                                        target = this
                            });
                        break;
                    }
                case Task.eTaskStatus.FINISHED:
                    {
                        // The stop command is sent only when a progress effect was configured.
                        if (!string.IsNullOrEmpty(fxProgress)) {
                            Publish(new StopFxCmd {
                                            owner = this
                                });
                        }

                        if (!string.IsNullOrEmpty(fxFinished)) {
                            Publish(new PlayFXCmd() {
                                                fxName = fxFinished,
                                                position = GetFXPosition(),
                                                owner =  this
                                });
                        }

                        if (GetInteractCount() > 1) {
                            Publish(new HideSimplebarCmd() {
                                            target = this
                                });
                        }

                        // Subclasses override OnTaskFinished, so what a finish does depends on the
                        // entity type.
                        OnTaskFinished();

                        break;
                    }
            }
        }

        /// <summary>
        /// Runs the enter logic again if the pointer is still over this object, so hints refresh
        /// after a state change without the pointer moving.
        /// </summary>
        public virtual void CheckInputEnter()
        {
            var im = uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
            var go = im.GetObjectUnderMouse();
            if (go == this.gameObject)
            {
                OnInputEnter();
                Debug.Log("Simulate input entering!");
            }
        }

        public virtual void RemoveFromPath()
        {
            Publish(new PathRemoveObjectLinkCmd() {
                    target = this.gameObject
                });
        }
        
        /// <summary>
        /// Runs the finishing sequence in order. It marks completion, raises the goal event with
        /// this guid, and raises an achievement counter named from the upper-cased id, so id tree
        /// gives TASK_COMPLETE_TREE. It then unlinks the object from the path, notifies the state
        /// machine and may deactivate the object.
        /// </summary>
        public virtual void OnTaskFinished()
        {
            isTaskCompleted = true;
            Publish(new GoalEventCmd() {
                            ev = "TASK_FINISHED",
                            data = new object[] { guid }
                });

            Publish(new AchievementCounterEvent() {
                ev = string.Format("TASK_COMPLETE_{0}", id.ToUpper()),
                count = 1
                });

            if (removeFromPathOnFinished)
            {
                RemoveFromPath();
            }



            if(fsm != null)
            {
                fsm.SendEvent("ON_RESOURCE_TASK_FINISHED");
            }


            // Deactivation happens before the repair effect and text are published; both use
            // GetFXPosition, which only reads the transform.
            if (deactivateOnFinished)
            {
                    gameObject.SetActive(false);
            }

            // The repair effect and text appear only when repairText is set and the task reached
            // RUNNING.
            if ((!string.IsNullOrEmpty(repairText)) && isNeedShowRepairText)
            {
                Publish(new PlayFXCmd()
                {
                    position = GetFXPosition(),
                    fxName = "fx-repairs"
                });

                Publish(new ShowFloatText() {
                                position = GetFXPosition(),
                                text = TR._(repairText)
                    });
            }
            // Cleared unconditionally, so the next finish needs another RUNNING before it shows
            // repair text.
            isNeedShowRepairText = false;

            CheckInputEnter();
        }

        /// <summary>
        /// Acts only while the tutorial lock is on. If the tutorial is not waiting for the right
        /// button, a left click ends it and sends SKIP_TUTORIAL_LMB to the tutorial service's state
        /// machine. If it is waiting, only a right click ends it, and SKIP_TUTORIAL_RMB goes to
        /// this entity's own state machine; a right click while no right click is awaited does
        /// nothing.
        /// </summary>
        void DisableTutorialOnMouse(bool rightClicked)
        {
            if (!TutorialService.isTutorLockType1)
                return;
            if (!TutorialService.isWaitForRightMouse && !rightClicked)
            {
                this.DisableTutorial();
                this.TutorialService.GetComponent<PlayMakerFSM>().SendEvent("SKIP_TUTORIAL_LMB");
            }
            else if (TutorialService.isWaitForRightMouse)
            {
                if (rightClicked)
                {
                    this.DisableTutorial();
                    if(fsm) {
                        fsm.SendEvent("SKIP_TUTORIAL_RMB");
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the tutorial lock: it hides the black screen and re-enables colliders on all
        /// other entities. It also hides this entity's arrow and restores its sprite layers, lifts
        /// the lock, closes the dialogue and sets the time scale back to 1.
        /// </summary>
        public virtual void DisableTutorial()
        {
            if (!TutorialService.isTutorLockType1)
                return;

            global::TutorialService.HideBlackScreen();
            Publish(new SetEnableEvent() {
                            guid = this.guid,
                            enabled = true
                });
            Publish(new SetArrorEvent() {
                            guid = this.guid,
                            enabled = true
                });
            Publish(new LockScreenType1Event() { 
                tutorLockEnabled = false
            });
            Publish(new HideDialogueCmd());
            Time.timeScale = 1;
        }

        public float GetInteractCount()
        {
            return interactCount;
        }

        public float GetInteractAction()
        {
            return interactAction;
        }

        public Vector3 GetTaskMarkerPosition()
        {
            return transform.TransformPoint(taskMarkerOffset);
        }

        /// <summary>
        /// A positive soundmode makes the interaction sound repeat; 0 or a missing key plays it
        /// once.
        /// </summary>
        public eSoundMode GetInteractSoundMode()
        {
            return config.GetInt("soundmode", 0) > 0 ? eSoundMode.REPEAT : eSoundMode.ONESHOT;
        }

        public string GetInteractSoundKey()
        {
            return config.GetString("soundkey", string.Empty);
        }

        /// <summary>
        /// Forwards progress to the bar only for durations above 1, matching the condition under
        /// which the bar was shown.
        /// </summary>
        public void OnTaskProgress(float progress)
        {
            if (GetInteractCount() > 1) {
                Publish(new ProgressSimplebarCmd() {
                    target = this,
                    progress = progress
                });
            }
        }

        public virtual Services.eHintType GetHintType()
        {
            return this.hintType;
        }

        public virtual float GetHintScale()
        {
            return hintScale;
        }

        /// <summary>
        /// Uses the centre of the first sprite's bounds with z forced to 0; with no sprites it
        /// falls back to the effect position.
        /// </summary>
        public virtual Vector3 GetOutlineHintPosition()
        {
            if (spriteRenderers.Length > 0)
            {
                float x,y;
                x = spriteRenderers[0].bounds.center.x;
                y = spriteRenderers[0].bounds.center.y;
                return new Vector3(x, y, 0);
            }

            return GetFXPosition();
        }

        /// <summary>
        /// Asks the task service whether this target is available, resolving the service on every
        /// call.
        /// </summary>
        public virtual bool IsOutlineAvailable()
        {
            return uFrame.Kernel.uFrameKernel.Container.Resolve<TaskService>().IsAvailable(this);
        }
    }
}
