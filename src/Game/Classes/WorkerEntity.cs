/*
 * A worker character that queues brain tasks to carry out a Task, track its FREE or BUSY status
 * and carried resources, and pick walk, run and animation speeds with spell multipliers.
 * KernelLoaded resolves SpellService and subscribes to spell and level-win events. For a worker
 * with no home, it also queues an intro that walks to the MainBuilding, dances, registers the
 * worker and enters. Each OnUpdate cancels a task whose target has run out of work, feeds the
 * animator parameters and toggles the walk, run and aura effects. Queued CharacterFunctionTask
 * lambdas change status and task stage between the movement steps.
 */
using Game;
using Game.Classes;
using Game.Services;
using Game.Classes.CharacterActions;

using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using UniRx;

namespace Game.Classes
{
	public class WorkerEntity : CharacterEntity
	{
		// resolve
		public SpellService spellService;

		// properties
		public float walkSpeed = 1;
		/// <summary>
		/// GetCurrentSpeed uses runSpeed while the worker is BUSY and walkSpeed while it is FREE;
		/// LoadConfig overwrites both.
		/// </summary>
		public float runSpeed = 2;
		/// <summary>
		/// These defaults match the fallbacks passed in LoadConfig.
		/// </summary>
		private float spellRunFastMultiplier = 1.5f;
		private float spellWorkFastMultiplier = 2.0f;

	    // childs
	    public SpriteRenderer miscShadow;

		public LivingBuilding home;
		/// <summary>
		/// Passed as the slot to CharacterTaskMoveTo when heading home.
		/// </summary>
		public int homeSlot;

		public bool isOnLadder;

		private Animator animator;

	    public enum eWorkerType
	    {
	        WORKER,
	        SMALLBROTHER,
	        BIGBROTHER
	    }

		/// <summary>
		/// On a level win, only workers whose type is not WORKER queue an exit from home first.
		/// </summary>
		public eWorkerType workerType = eWorkerType.WORKER;
		public enum eWorkerStatus
		{
			FREE,
			BUSY
		}

		/// <summary>
		/// FREE alone does not make IsFree true; the mover must also not be paused.
		/// </summary>
		public eWorkerStatus workerStatus = eWorkerStatus.FREE;
		
		private Task currentTask;
		/// <summary>
		/// A null or empty bag both count as carrying nothing.
		/// </summary>
		private Resource[] resourceBag = null;

	    public SpriteRenderer spriteRenderer;

		public FXEntity fx_Walk;
		public FXEntity fx_Run;
		public FXEntity fx_Aura;
		
	    public override void Awake()
	    {
	        base.Awake();

	        // The shadow child is optional; without it miscShadow is left unset.
	        var t = transform.FindChild("Misc_Shadow");

	        if (t != null)
	            miscShadow = t.GetComponent<SpriteRenderer>();

	        spriteRenderer = GetComponent<SpriteRenderer>();
	    }

	    protected override void OnDestroy()
	    {
	        base.OnDestroy();
	    }

		public override void KernelLoaded()
		{
			base.KernelLoaded();

			animator = GetComponent<Animator>();

			// resolve
			spellService = uFrame.Kernel.uFrameKernel.Container.Resolve<SpellService>();

			// RUN_FAST changes what GetWalkSpeed and GetRunSpeed return, so the mover recomputes
			// its speed when the spell starts or stops.
			this.OnEvent<OnSpellStartedEvent>().Subscribe(x => {
	            if (x.spellType == eSpellType.RUN_FAST)
	            {
				    mover.UpdateSpeed();
	            }
			});

			this.OnEvent<OnSpellStoppedEvent>().Subscribe(x => {
	            if (x.spellType == eSpellType.RUN_FAST)
	            {
				    mover.UpdateSpeed();
	            }
			});

		    this.OnEvent<LevelGameWin>().Subscribe(x => {

	            // Inactive workers ignore the win.
	            if (!this.gameObject.activeSelf)
	                return;

	            StartCoroutine(OnLevelWin());

		    });


			if (home == null)
			{
				// The worker stays BUSY through the whole intro, until the last queued lambda sets
				// it FREE.
				workerStatus = WorkerEntity.eWorkerStatus.BUSY;

				home = UnityEngine.Object.FindObjectOfType<MainBuilding>();
				homeSlot = 0;

	            brain.PushTask(new CharacterTaskWaitForPath(home.gameObject));

	            // The dance lasts the 2.5 s timeout between setting and clearing the flag.
	            brain.PushTask(new CharacterFunctionTask((character) => {
	                var animator_worker = character.GetComponent<Animator>();
	                animator_worker.SetBool("dancing", true);
	            }));

	            brain.PushTask(new CharacterTaskTimeout(2.5f));

	            brain.PushTask(new CharacterFunctionTask((character) => {
	                var animator_worker = character.GetComponent<Animator>();
	                animator_worker.SetBool("dancing", false);
	            }));

	            brain.PushTask(new CharacterTaskMoveTo(home.GetGameObject(), homeSlot));

	            // The worker registers before entering home.
	            brain.PushTask(new CharacterFunctionTask((character) =>
	                {
	                    RegisterWorkerCmd cmd = new RegisterWorkerCmd();
	                    cmd.worker = character.GetComponent<WorkerEntity>();
	                    Publish(cmd);
	                }));
	            brain.PushTask(new CharacterTaskEnterHome());

	            brain.PushTask(new CharacterFunctionTask((character) =>
	            {
	                (character as WorkerEntity).workerStatus = WorkerEntity.eWorkerStatus.FREE;
	            }));
			}
		}

	    public virtual IEnumerator OnLevelWin()
	    {
	        yield return null;

	        // The reset runs one frame after the win event, not inside the event handler.
	        brain.Reset();
	        mover.Clear();

	        if (this.workerType != eWorkerType.WORKER)
	        {
	            brain.PushTask(new CharacterTaskExitHome());
	        }

	        brain.PushTask(new CharacterFunctionTask((character) => {

	            (character as WorkerEntity).workerStatus = eWorkerStatus.BUSY;

	            Animator animator_worker = character.GetComponent<Animator>();
	            animator_worker.SetBool("action", false);
	            animator_worker.SetBool("dancing", true);
	        }));

	        brain.PushTask(new CharacterTaskTimeout(UnityEngine.Random.Range(1.0f, 2.5f)));

	        // Without an exitmarker entity, the worker stays BUSY with dancing left on after the
	        // timeout.
	        MapEntity exitObject = (from x in FindObjectsOfType<MapEntity>() where x.guid == "exitmarker" select x).FirstOrDefault();

	        if (exitObject == null)
	        {
	            yield break;
	        }

	        // check path
	        var cmd = new PathRequestEvent();

	        cmd.from    = FindObjectOfType<MainBuilding>().gameObject;
	        cmd.to      = exitObject.gameObject;

	        // cmd.result is read straight after Publish, so a handler has to fill it during the
	        // call. The path is checked from the MainBuilding, not from the worker's position.
	        Publish(cmd);

		    if (cmd.result != null && cmd.result.IsValid() && !cmd.result.IsBlocked())
		    {
		        brain.PushTask(new CharacterFunctionTask((character) => {
		            Animator animator_worker = character.GetComponent<Animator>();
		            animator_worker.SetBool("dancing", false);
		        }));

		        brain.PushTask(new CharacterTaskExitHome());
		        brain.PushTask(new CharacterTaskMoveTo(exitObject.gameObject, 0));
		    }
	    }

		public override void LoadConfig()
		{
	        base.LoadConfig();
			// Each value falls back to the same default as its field initializer when the config
			// key is missing.
			walkSpeed = global::ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("worker.walkspeed", 1);
			runSpeed = global::ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("worker.runspeed", 2);
			spellRunFastMultiplier = global::ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell.run_fast.multiplier", 1.5f);
			spellWorkFastMultiplier = global::ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell.work_fast.multiplier", 2.0f);
		}
		
		public void StartTask(Task task)
		{
			// Any queued tasks and movement are dropped before the new sequence is built.
			ResetBrain();	
			
			workerStatus = WorkerEntity.eWorkerStatus.BUSY;
			currentTask = task;
			
			// The task's stages run in order: Preparing now, then WaitingOthers, Running and
			// Complete from the queued lambdas.
			task.Preparing();
			
			// Start times are staggered by slot; slot 3 waits 1.5 s before leaving home.
			brain.PushTask(new CharacterTaskTimeout(task.slotIndex * 0.5f));
			brain.PushTask(new CharacterTaskExitHome());

			// A target with a single worker gets slot -1; otherwise the worker heads to its own
			// slot index.
			brain.PushTask(new CharacterTaskMoveTo(task.target.GetGameObject(), task.target.GetWorkerCount() == 1 ? -1 : task.slotIndex));
			brain.PushTask(new CharacterFunctionTask((character) => {
				(character as WorkerEntity).GetCurrentTask().WaitingOthers();
			}));
			brain.PushTask(new CharacterWaitOthersTask());
			brain.PushTask(new CharacterFunctionTask((character) => {
				(character as WorkerEntity).GetCurrentTask().Running();
			}));
			brain.PushTask(new CharacterInteractionTask());
			brain.PushTask(new CharacterFunctionTask((character) => {
				(character as WorkerEntity).CompleteTask();
			}));
			
			// Only a slot-0 worker on a non-building target that produces resources carries them
			// back; it turns FREE before the walk home. Every other worker goes through
			// FreeWorker.
			if (!(task.target is BaseBuilding) && task.target.GetProduce() != null && task.target.GetProduce().Length > 0 && task.slotIndex == 0)
			{
				brain.PushTask(new CharacterReturnResourcesTask());
				brain.PushTask(new CharacterFunctionTask((character) => {
					(character as WorkerEntity).workerStatus = WorkerEntity.eWorkerStatus.FREE;
				}));
				brain.PushTask(new CharacterTaskReturnHome());		
			}
			else
			{
				FreeWorker();
			}
		}
		
		public void FreeWorker()
		{
			// The tasks are appended to the existing queue without a reset: the worker turns FREE,
			// waits 2 s, then walks home.
			brain.PushTask(new CharacterFunctionTask((character) => {
				(character as WorkerEntity).workerStatus = WorkerEntity.eWorkerStatus.FREE;
			}));
			brain.PushTask(new CharacterTaskTimeout(2));
			brain.PushTask(new CharacterTaskReturnHome());
		}
		
		public void ResetBrain()
		{
			brain.Reset();
			mover.Clear();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();

			if (currentTask != null)
			{
				// If the target is a ResourceRestoreable with no work left, the worker publishes
				// CancelTaskCmd and frees itself. currentTask is cleared so the cancel is not
				// repeated next frame.
				var restoreable = currentTask.target as ResourceRestoreable;

				if (restoreable != null && !restoreable.IsWorkAvailable())
				{
					var cancelCmd = new CancelTaskCmd();
					cancelCmd.taskTarget = currentTask.target;
	                Publish(cancelCmd);

					ResetBrain();
					FreeWorker();
					
					currentTask = null;
				}
			}

	        ProcessAnimatorParameters();
			ProcessMovingFX();
		}

		public void ProcessMovingFX()
		{
			bool walkFX = false;
			bool runFX = false;
			bool auraFX = false;

			// Footstep effects need RUN_FAST and movement: the walk effect plays while FREE and
			// the run effect while BUSY.
			if (fx_Walk != null && fx_Run != null && spellService.IsSpellRunning(eSpellType.RUN_FAST) && mover.IsMoving())
			{
				if (workerStatus == eWorkerStatus.FREE)
				{
					walkFX = true;
				}
				else
				{
					runFX = true;
				}
			}

			// The aura needs BAG_BONUS running, a worker that is not free, and a non-empty bag.
			if (fx_Aura != null && spellService.IsSpellRunning(eSpellType.BAG_BONUS) && !IsFree() && resourceBag != null && resourceBag.Length > 0)
			{
				auraFX = true;
			}

			if (auraFX)
			{
				// Emission is started or stopped only when its state changes, so a running effect
				// is not restarted every frame.
				if (!fx_Aura.IsEmissionEnabled())
				{
					fx_Aura.StartEmission();	
				}
			}
			else
			{
				if (fx_Aura != null && fx_Aura.IsEmissionEnabled())
				{
					fx_Aura.StopEmission();
				}
			}

			// walk
			if (walkFX)
			{
				if (!fx_Walk.IsEmissionEnabled())
				{
					fx_Walk.StartEmission();
				}
			}
			else
			{
				if (fx_Walk != null && fx_Walk.IsEmissionEnabled())
				{
					fx_Walk.StopEmission();
				}
			}

			// run
			if (runFX)
			{
				if (!fx_Run.IsEmissionEnabled())
				{
					fx_Run.StartEmission();
				}
			}
			else
			{
				if (fx_Run != null && fx_Run.IsEmissionEnabled())
				{
					fx_Run.StopEmission();
				}
			}
		}

	    protected virtual void ProcessAnimatorParameters()
	    {
	        animator.SetBool("free_mode", workerStatus == eWorkerStatus.FREE);
	        // The bag flag is passed as a float, 1 or 0.
	        animator.SetFloat("have_bag", IsCarryingAnything() == true ? 1 : 0);
	    }
		
		public Task GetCurrentTask()
		{
			return currentTask;
		}
		
		public virtual void CancelTask()
		{
			// The cancel is deferred to a coroutine so it waits for the mover to leave its paused
			// state.
			StartCoroutine(_WaitForCancel());
		}
		
		public bool IsFree()
		{
			return workerStatus == WorkerEntity.eWorkerStatus.FREE && !mover.IsPaused();
		}
		
		// motion
		public IEnumerator _WaitForCancel()
		{
			// This path frees the worker without publishing CancelTaskCmd, unlike the cancel in
			// OnUpdate.
			while (mover.IsPaused())
			{
				yield return null;
			}
			
			ResetBrain();
			
			currentTask = null;
			
			workerStatus = WorkerEntity.eWorkerStatus.FREE;
			
			brain.PushTask(new CharacterTaskReturnHome());
		}
		
		public virtual void CompleteTask()
		{
			// Expects a current task; StartTask queues this call after the interaction.
			currentTask.Complete();
			currentTask = null;
		}
		
		// bag
		public void SetCarrying(Resource[] resources)
		{
			// Stores the given array reference as the bag.
			resourceBag = resources;
		}

	    public bool IsCarryingAnything()
		{
			return resourceBag != null && resourceBag.Length > 0;
		}
		
		public void DropBag()
		{
			// Publishes a floating display at the home hint position, credits the resources as a
			// player achievement and plays a sound. The bag is cleared in every case.
			if (IsCarryingAnything())
			{
				Game.Services.ShowFloatResources floatResources = new Game.Services.ShowFloatResources();
				floatResources.resources = resourceBag;
				floatResources.position = home.GetHintPosition();
				Publish(floatResources);

				PushResourcesCmd cmd = new PushResourcesCmd();
				cmd.resources = resourceBag;
				cmd.isPlayerAchievement = true;
				Publish(cmd);

	            SoundManager.GetInstance().PlaySound(this.transform.position, "put_resource", false, -1f);
			}
		
			resourceBag = null;
		}
		
		public bool HaveTask()
		{
			return currentTask != null;
		}
		
		// speed
		public override float GetCurrentSpeed()
		{
			// With RUN_FAST running and the default values, a FREE worker moves at 1 × 1.5 = 1.5
			// and a BUSY one at 2 × 1.5 = 3.
			if (workerStatus == WorkerEntity.eWorkerStatus.FREE)
			{
				return GetWalkSpeed();
			}
			else
			{
				return GetRunSpeed();
			}
		}

		public virtual float GetWalkSpeed()
		{
			if (spellService != null && spellService.IsSpellRunning(eSpellType.RUN_FAST))
			{				
				return walkSpeed * spellRunFastMultiplier;
			}

			return walkSpeed;
		}

		public virtual float GetRunSpeed()
		{
			if (spellService != null && spellService.IsSpellRunning(eSpellType.RUN_FAST))
			{
				return runSpeed * spellRunFastMultiplier;
			}
			
			return runSpeed;
		}

		public override float GetAnimatorSpeed()
		{
			// Checked in order: RUN_FAST while moving or on a ladder gives the spell multiplier,
			// then a BUSY worker in a CharacterInteractionTask gets the interaction speed, then
			// the base speed. A moving worker without RUN_FAST falls through to the later checks.
			if (mover.IsMoving() || isOnLadder)
			{
				if (spellService != null && spellService.IsSpellRunning(eSpellType.RUN_FAST))
				{
					return spellRunFastMultiplier;
				}
			}

			if (workerStatus != eWorkerStatus.FREE && brain.GetCurrentTask() is CharacterInteractionTask)
	        {
	            return GetInteractionSpeed();
	        }

			return base.GetAnimatorSpeed();
		}

		public override float GetInteractionSpeed()
		{
			// With WORK_FAST running, interactions animate at the multiplier, 2.0 by default.
			if (spellService != null && spellService.IsSpellRunning(eSpellType.WORK_FAST))
			{
				return spellWorkFastMultiplier;
			}
			return base.GetInteractionSpeed();
		}

		public void EnterHome()
		{
			if (home != null)
			{
				// EnterHome and ExitHome pair the home's EnterWorker and ExitWorker with turning
				// the SpriteRenderer components off and back on.
				home.EnterWorker(this);

				this.gameObject.ToggleComponents<SpriteRenderer>(false);
			}
		}

		public void ExitHome()
		{
			if (home != null)
			{
				home.ExitWorker(this);

				this.gameObject.ToggleComponents<SpriteRenderer>(true);
			}
		}

		public virtual void SetSkinIndex(int idx)
		{
	        // The animator is fetched here so the call also works before KernelLoaded has set it.
	        if (animator == null)
	            animator = GetComponent<Animator>();

			// Lowers the current skin's layer and raises the given one to weight 1, so
			// GetSkinIndex, which picks the highest, reports the given skin.
			animator.SetLayerWeight(GetSkinIndex(), 0);
			animator.SetLayerWeight(idx, 1);
		}

		public virtual int GetSkinIndex()
		{
			// The <= comparison makes the last of several equally heavy layers win; weights [1, 0,
			// 1] give 2. With no layers, the result is 0.
			float maxWeight = Single.MinValue;
			int resultIndex = 0;

			for (int i = 0; i < animator.layerCount; i++)
			{
				if (maxWeight <= animator.GetLayerWeight(i))
				{
					resultIndex = i;
					maxWeight = animator.GetLayerWeight(i);
				}
			}

			return resultIndex;
		}
	}
}
