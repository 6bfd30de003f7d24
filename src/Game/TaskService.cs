/*
 * Task is one worker slot of a job on a target, and TaskService creates, assigns and cancels those
 * slots. A push runs checks in a fixed order: no existing task, sword, resources, path, free
 * worker in SUPERHARD, then worker count. The first check that fails returns false with a red
 * hint, a sound and a highlight. A successful push takes the job's resources and adds
 * GetWorkerCount tasks. Update hands pending tasks to free workers and drops finished or cancelled
 * ones. mainBuilding is set when a GameScene loads, and until then every path check fails.
 */
using System;
using System.Linq;
using UnityEngine;
using uFrame.IOC;
using System.Collections.Generic;

using uFrame.Kernel;
using UniRx;
using Game;

namespace Game
{
	public class Task
	{
		public enum eTaskStatus
		{
			PENDING,
			PREPARING,
			WAITING_OTHERS,
			RUNNING,
			FINISHED,
			CANCELLED
		}

		public eTaskStatus status;
		public ITaskTarget target;
		/// <summary>
		/// Position of this task among the job's slots, from 0 to GetWorkerCount - 1; slot 0 is the
		/// one that reports to the target.
		/// </summary>
		public int slotIndex;
		/// <summary>
		/// Slot 0 holds what the job took (GetRequire when the job is pushed), the other slots
		/// nothing; on cancel each pending or preparing slot publishes its own back, so the job's
		/// resources come back once.
		/// </summary>
		public Resource[] lockedResources;

		public Task(ITaskTarget target, int slotIndex = 0, Resource[] lockedResources = null)
		{
			this.lockedResources = lockedResources;
			this.target = target;
			this.slotIndex = slotIndex;
			// Because the constructor goes through Pending, slot 0 reports PENDING to its target
			// as soon as it is created.
			this.Pending();
		}

		public void Pending()
		{
			this.status = eTaskStatus.PENDING;
			// Only slot 0 notifies the target, so a three-worker job reports each change of its
			// own status once, even when other slots change status separately.
			if (this.slotIndex == 0) this.target.OnTaskStatus(this.status);
		}

		public void Running()
		{
			this.status = eTaskStatus.RUNNING;
			if (this.slotIndex ==0) this.target.OnTaskStatus(this.status);
		}

		public void Complete()
		{
			this.status = eTaskStatus.FINISHED;
			if (this.slotIndex == 0) this.target.OnTaskStatus(this.status);
		}

		public void Preparing()
		{
			this.status = eTaskStatus.PREPARING;
			if (this.slotIndex == 0) this.target.OnTaskStatus(this.status);
		}

		public void Cancelled()
		{
			this.status = eTaskStatus.CANCELLED;
			if (this.slotIndex == 0) this.target.OnTaskStatus(this.status);
		}

		public void WaitingOthers()
		{
			this.status = eTaskStatus.WAITING_OTHERS;
			if (this.slotIndex == 0) this.target.OnTaskStatus(this.status);
		}
	}
}

namespace Game
{

	using Game.Classes;
	using Game.Services;

	public class RequestTaskWorkerFreeEvent
	{
		public bool isFree;
	}


	public class RequestTaskCmd
	{
		public ITaskTarget taskTarget;
		/// <summary>
		/// Filled inside the subscriber set up in Setup; it stays null when the target has no task.
		/// </summary>
		public Task result;
	}

	public class PushTaskCmd
	{
		public ITaskTarget taskTarget;
	}

	public class CancelTaskCmd
	{
		public ITaskTarget taskTarget;
	}

	//Сервис задач
	public class TaskService : SystemServiceMonoBehavior
	{
		private MainBuilding mainBuilding;

		[Inject]
		public ResourceManager resourceManager;
		[Inject]
		public WorkerManager workerManager;
		[Inject]
		public LevelRuleController levelRuleController;

		public List<Task> taskList = new List<Task>();

		public override void Setup()
		{
			this.OnEvent<PushTaskCmd>().Subscribe(x =>
			{
				this.TryPushTask(x.taskTarget);
			});

			this.OnEvent<CancelTaskCmd>().Subscribe(x =>
			{
				this.TryCancelTask(x.taskTarget);
			});

			this.OnEvent<RequestTaskCmd>().Subscribe(x =>
			{
				// Returns the earliest task in the list for this target, normally slot 0.
				x.result = this.GetTaskForTarget(x.taskTarget);
			});

			this.OnEvent<SceneLoaderEvent>().Where(x => { return x.SceneRoot is GameScene && (x.State == uFrame.Kernel.SceneState.Loaded); }).Subscribe(x =>
			{
				mainBuilding = FindObjectOfType<MainBuilding>();
			});
		}

		public void Update()
		{
			if (uFrameKernel.IsKernelLoaded)
			{
				// Handles at most one finished or cancelled task per frame, because the removal
				// below ends the loop.
				for (int i = 0; i < taskList.Count; i++)
				{
					Task t = taskList[i];
					if (t.status == Task.eTaskStatus.PENDING)
					{
						WorkerEntity.eWorkerType workerType = t.target.GetWorkerType();

						// A free worker is looked up twice: once to test and once to fetch.
						if (workerManager.IsHaveFreeWorker(workerType))
						{
							WorkerEntity worker = workerManager.GetFreeWorker(workerType);
							worker.StartTask(t);
						}
					}

					if (t.status == Task.eTaskStatus.FINISHED || t.status == Task.eTaskStatus.CANCELLED)
					{
						// Removing at i and then breaking keeps the index valid. For a list [A
						// finished, B pending], A is removed and B is not looked at until the next
						// frame.
						taskList.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// With simulate set, the resource pop and the task creation are skipped, but failed checks
		/// still publish hints, play sounds and highlight.
		/// </summary>
		public bool TryPushTask(ITaskTarget taskTarget, bool simulate = false)
		{
			Task t = GetTaskForTarget(taskTarget);

			// A task in any status blocks a new push, including a finished one that Update has not
			// removed yet.
			if (t != null)
			{
				return false;
			}

			// The sword check applies only to enemies that need a sword.
			if (taskTarget is BaseEnemy && (taskTarget as BaseEnemy).isNeedSword)
			{
				if (!CheckRequireSword(taskTarget))
				{
					ShowHintCmd shintEvent = new ShowHintCmd();

					shintEvent.target = taskTarget.GetGameObject().GetComponent<Game.Interfaces.IHintable>();
					shintEvent.overrideHeader = TR._("game.message.nosword");
					shintEvent.workerType = taskTarget.GetWorkerType();

					shintEvent.showRequire = false;
					shintEvent.showDescription = false;
					shintEvent.showProduce = false;
					shintEvent.click = true;
					shintEvent.showWillProduce = false;
					shintEvent.headerColor = new Color(0.7372549f, 0.04313726f, 0.04313726f);

					Publish(shintEvent);

					Game.Services.SoundManager.GetInstance().PlaySound("impossible_task", false);

					HighlightSword();

					return false;
				}
			}

			//Если для задачи не хватает ресурсов
			if (!CheckRequireResources(taskTarget))
			{
				// The same missing list drives the hint's require section and the highlighting of
				// producers.
				Resource[] resources = GetNotEnoughResources(taskTarget);

				ShowHintCmd shintEvent = new ShowHintCmd();

				shintEvent.target = taskTarget.GetGameObject().GetComponent<Game.Interfaces.IHintable>();
				shintEvent.overrideHeader = TR._("game.message.noresources");
				shintEvent.overrideRequire = resources;
				shintEvent.workerType = taskTarget.GetWorkerType();

				shintEvent.showDescription = false;
				shintEvent.click = true;
				shintEvent.showProduce = false;
				shintEvent.showWillProduce = false;
				shintEvent.headerColor = new Color(0.7372549f, 0.04313726f, 0.04313726f);

				Publish(shintEvent);

				Game.Services.SoundManager.GetInstance().PlaySound("impossible_task", false);

				HighlightResourceProviders(resources);

				return false;
			}

			if (!CheckPathForTarget(taskTarget))
			{
				ShowHintCmd shintEvent = new ShowHintCmd();

				shintEvent.target = taskTarget.GetGameObject().GetComponent<Game.Interfaces.IHintable>();
				shintEvent.overrideHeader = TR._("game.message.nopath");
				shintEvent.workerType = taskTarget.GetWorkerType();

				shintEvent.showRequire = false;
				shintEvent.click = true;
				shintEvent.showDescription = false;
				shintEvent.showProduce = false;
				shintEvent.showWillProduce = false;
				shintEvent.headerColor = new Color(0.7372549f, 0.04313726f, 0.04313726f);
				Publish(shintEvent);

				Game.Services.SoundManager.GetInstance().PlaySound("impossible_task", false);

				GameObject barrier = GetPathBarrier(taskTarget);

				// When no barrier object is found, only the hint and the sound are given.
				if (barrier != null)
				{
					iTween.PunchScale(barrier, iTween.Hash("amount", Vector3.one * 0.3f));

					ShowErrorPathCmd error = new ShowErrorPathCmd();
					error.path = GetPathToTarget(taskTarget);
					Publish(error);

					ShowArrowCmd arrowCmd = new ShowArrowCmd();
					arrowCmd.target = barrier.GetComponent<Game.Interfaces.IHintable>();
					Publish(arrowCmd);
				}
				return false;
			}


			if (levelRuleController.GetGameMode() == eGameMode.SUPERHARD)
			{
				// In SUPERHARD a job also needs a worker of its type free right now; this failure
				// gives no hint or sound.
				if (!CheckAvailableWorkers(taskTarget))
				{
					return false;
				}
			}

			//Если для задачи не хватает рабочих
			if (!CheckRequireWorkers(taskTarget))
			{
				// If at least one worker of the type exists, the hint says more workers are
				// needed; if none exists, the hint shows the requirements under its default
				// header.
				if (workerManager.IsHaveWorkers(taskTarget.GetWorkerType(), 1))
				{
					ShowHintCmd shintEvent = new ShowHintCmd();

					shintEvent.target = taskTarget.GetGameObject().GetComponent<Game.Interfaces.IHintable>();
					shintEvent.overrideHeader = TR._("game.message.needmoreworkers");
					shintEvent.workerType = taskTarget.GetWorkerType();
					shintEvent.showRequire = false;
					shintEvent.click = true;
					shintEvent.showDescription = false;
					shintEvent.showProduce = false;
					shintEvent.showWillProduce = false;
					shintEvent.headerColor = new Color(0.7372549f, 0.04313726f, 0.04313726f);
					Publish(shintEvent);

					Game.Services.SoundManager.GetInstance().PlaySound("impossible_task", false);

					HighlightWorkerProviders(taskTarget.GetWorkerType());
				}
				else
				{
					ShowHintCmd shintEvent = new ShowHintCmd();

					shintEvent.target = taskTarget.GetGameObject().GetComponent<Game.Interfaces.IHintable>();
					shintEvent.workerType = taskTarget.GetWorkerType();
					shintEvent.showRequire = true;
					shintEvent.showDescription = false;
					shintEvent.showProduce = false;
					shintEvent.click = true;
					shintEvent.showWillProduce = false;
					shintEvent.headerColor = new Color(0.7372549f, 0.04313726f, 0.04313726f);
					Publish(shintEvent);

					Game.Services.SoundManager.GetInstance().PlaySound("impossible_task", false);

					HighlightWorkerProviders(taskTarget.GetWorkerType());
				}

				return false;
			}

			if(!simulate)
			{
				Publish(new AchievementCounterEvent(){ev = "TASK_CREATED", count = 1});

				// Resources are taken once per job, and only slot 0 of the GetWorkerCount tasks below
				// keeps them as its locked resources.
				PopResourcesCmd popResourcesCmd = new PopResourcesCmd();
				popResourcesCmd.resources = taskTarget.GetRequire();
				Publish(popResourcesCmd);
				
				// GetWorkerCount slots are added with indexes 0, 1, 2 and so on. A job needing 3
				// workers gives slot 0 the GetRequire array and slots 1 and 2 null.
				for (int i = 0; i < taskTarget.GetWorkerCount(); i++)
				{
					Game.Services.SoundManager.GetInstance().PlaySound("assign", false);

					taskList.Add(new Task(taskTarget, i, i == 0 ? taskTarget.GetRequire() : null));
				}

				// Fires when this push takes the list to 5 or past it, also from 4 to 6 with a
				// two-worker job.
				if(taskList.Count >= 5 && taskList.Count - taskTarget.GetWorkerCount() < 5)
				{
					Publish(new AchievementCounterEvent(){ev = "TASK_PARALLEL_5", count = 1});
				}
			}
		
			return true;
		}

		/// <summary>
		/// Only PENDING, PREPARING and WAITING_OTHERS tasks are cancelled; RUNNING and finished
		/// tasks of the target are left alone.
		/// </summary>
		public void TryCancelTask(ITaskTarget taskTarget)
		{
			Task[] tasks = GetTasksForTarget(taskTarget);

			foreach (Task t in tasks)
			{
				if (t.status == Task.eTaskStatus.PENDING)
				{
					// One TASK_CANCEL event is published per cancelled slot, so cancelling a
					// three-slot pending job publishes three.
					Publish(new AchievementCounterEvent(){ev = "TASK_CANCEL"});

					PushResourcesCmd pushResourcesCmd = new PushResourcesCmd();
					pushResourcesCmd.resources = t.lockedResources;
					Publish(pushResourcesCmd);

					t.Cancelled();
				}
				else if (t.status == Task.eTaskStatus.PREPARING || t.status == Task.eTaskStatus.WAITING_OTHERS)
				{
					Publish(new AchievementCounterEvent(){ev = "TASK_CANCEL"});

					PushResourcesCmd pushResourcesCmd = new PushResourcesCmd();
					pushResourcesCmd.resources = t.lockedResources;
					Publish(pushResourcesCmd);

					t.Cancelled();

					// The workers still reference the task after Cancelled, so they are found by
					// it and told to cancel.
					WorkerEntity[] workers = workerManager.GetWorkersForTask(t);

					foreach (var item in workers)
					{
						item.CancelTask();
					}
				}
			}
		}

		public Task GetTaskForTarget(ITaskTarget taskTarget)
		{
			for (int i = 0; i < taskList.Count; i++)
			{
				if (taskList[i].target == taskTarget)
				{
					return taskList[i];
				}
			}
			return null;
		}

		public Task[] GetTasksForTarget(ITaskTarget taskTarget)
		{
			return taskList.Where(x => x.target == taskTarget).ToArray();
		}

		public bool CheckRequireResources(ITaskTarget target)
		{
			return resourceManager.HasResources(target.GetRequire());
		}

		public bool CheckRequireWorkers(ITaskTarget target)
		{
			return workerManager.IsHaveWorkers(target.GetWorkerType(), target.GetWorkerCount());
		}

		public bool CheckRequireSword(ITaskTarget target)
		{
			// The && short-circuit means GetWorker runs only after the count check has passed; the
			// first worker of the type must have skin index 1.
			return workerManager.IsHaveWorkers(target.GetWorkerType(), target.GetWorkerCount()) && workerManager.GetWorker(target.GetWorkerType()).GetSkinIndex() == 1;
		}

		public bool CheckAvailableWorkers(ITaskTarget target)
		{
			return workerManager.IsHaveFreeWorker(target.GetWorkerType());
		}

		/// <summary>
		/// The main building counts as reachable from itself; every other target needs a valid,
		/// unblocked path from it.
		/// </summary>
		public bool CheckPathForTarget(ITaskTarget target)
		{
			if (mainBuilding == null)
			{
				Debug.LogError("[taskservice] MainBuilding not found");
				return false;
			}

			if (mainBuilding.gameObject == target.GetGameObject())
			{
				return true;
			}

			PathRequestEvent e = new PathRequestEvent();
			e.from = mainBuilding.gameObject;
			e.to = target.GetGameObject();
			// The result is read straight after Publish, so a handler has to fill it during that
			// call; if it stays null, the path counts as missing.
			Publish(e);

			return e.result != null && e.result.IsValid() && !e.result.IsBlocked();
		}

		GameObject GetPathBarrier(ITaskTarget target)
		{
			if (mainBuilding == null)
			{
				return null;
			}

			PathRequestEvent e = new PathRequestEvent();
			e.from = mainBuilding.gameObject;
			e.to = target.GetGameObject();
			Publish(e);

			// As in CheckPathForTarget, a null result counts as no path, and so has no barrier.
			return e.result != null ? e.result.GetBlockerObject() : null;
		}

        public Game.Classes.Path.Path GetPathToTarget(ITaskTarget target)
        {
            if (mainBuilding == null)
            {
                return null;
            }

            PathRequestEvent e = new PathRequestEvent();
            e.from = mainBuilding.gameObject;
            e.to = target.GetGameObject();
            Publish(e);

            return e.result;
        }

		/// <summary>
		/// Returns true when the target has no tasks at all, because there is nothing to disagree.
		/// </summary>
		public bool IsAllWaiting(ITaskTarget target)
		{
			for (int i = 0; i < taskList.Count; i++)
			{
				if (taskList[i].target == target)
				{
					if (taskList[i].status != Task.eTaskStatus.WAITING_OTHERS)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Also true when there are no tasks; one PENDING or PREPARING slot makes it false.
		/// </summary>
		public bool IsAllWaitingOrRunning(ITaskTarget target)
		{
			for (int i = 0; i < taskList.Count; i++)
			{
				if (taskList[i].target == target)
				{
					if (taskList[i].status != Task.eTaskStatus.WAITING_OTHERS && taskList[i].status != Task.eTaskStatus.RUNNING)
					{
						return false;
					}
				}
			}
			return true;
		}

		private Resource[] GetNotEnoughResources(ITaskTarget target)
		{
			return resourceManager.GetNotEnoughResources(target.GetRequire());
		}

		public void HighlightResourceProviders(Resource[] resources)
		{
			// Scans every ResourceMapEntity in the scene on each call; objects without a
			// PunchHighlight receiver are passed over silently.
			ResourceMapEntity[] rmes = FindObjectsOfType<ResourceMapEntity>();

			for (int i = 0; i < rmes.Length; i++)
			{
				if (rmes[i].CanProduce(resources))
				{
					rmes[i].SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		/// <summary>
		/// Probes the object under each collider's bounds center, then under the target position,
		/// then under the marker position. The first probe that hits the target object itself
		/// returns true.
		/// </summary>
		public bool IsClickable(ITaskTarget target)
		{
			GameObject targetObject = target.GetGameObject();

			Collider2D[] colliders = targetObject.GetComponentsInChildren<Collider2D>();

			for (int i = 0; i < colliders.Length; i++)
			{
				if (uFrameKernel.Container.Resolve<InputService>().GetObjectUnder(colliders[i].bounds.center) == targetObject)
				{
					return true;
				}
			}

			// The target's position and its task marker position count the same way.
			if (uFrameKernel.Container.Resolve<InputService>().GetObjectUnder(target.GetPosition()) == targetObject)
			{
				return true;
			}

			if (uFrameKernel.Container.Resolve<InputService>().GetObjectUnder(target.GetTaskMarkerPosition()) == targetObject)
			{
				return true;
			}

			return false;
		}

		public bool IsAvailable(ITaskTarget target)
		{
			// Runs the same checks as a push, but shows no feedback and skips the sword and
			// SUPERHARD checks. It also requires the target to report work as available.
			return target.IsWorkAvailable() && CheckRequireResources(target) && CheckRequireWorkers(target) && CheckPathForTarget(target) && GetTaskForTarget(target) == null;
		}

		public void HighlightWorkerProviders(WorkerEntity.eWorkerType workerType)
		{
			LivingBuilding[] lbs = FindObjectsOfType<LivingBuilding>();

			for (int i = 0; i < lbs.Length; i++)
			{
				if (lbs[i].CanProvideWorker(workerType))
				{
					lbs[i].SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		public void HighlightSword()
		{
			// Looks up the scene object by the exact name "sword"; if none exists, nothing
			// happens.
			GameObject sword = GameObject.Find("sword");

			if(sword)
			{
				sword.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
