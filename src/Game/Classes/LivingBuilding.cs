/*
 * A building houses workers. It spawns one worker per level at level start and one more on each
 * level increase. Each worker is created at entry point 0 under "root", registered through a
 * command, sent home and given the building's skin. The workers list holds workers currently
 * inside; allworkers holds every worker spawned. Slot icons show how many can live here and how
 * many are home. A bonus-worker spell adds a temporary worker for prefabs named Worker or
 * SnowWorker; when the spell ends, the last spawned worker is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Components;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
using UniRx;
namespace Game.Classes
{
	public class LivingBuilding : BaseBuilding
	{
		/// <summary>
		/// Workers currently inside, kept up to date by EnterWorker and ExitWorker.
		/// </summary>
		private List<WorkerEntity> workers = new List<WorkerEntity>();
		private List<WorkerEntity> allworkers = new List<WorkerEntity>();
		/// <summary>
		/// The highest number of workers inside at once, used to keep slot icons visible.
		/// </summary>
		private int maxSlotValue;
		public GameObject workerPrefab;
		private UIClipSlot[] slots;
		private bool isAdditionalWorkerActive = false;
		public int skinIdx;

		public override void Awake()
		{
			base.Awake();
			this.slots = base.GetComponentsInChildren<UIClipSlot>();
			this.RebuildIcons();
		}

		public override void OnLevelInitialize()
		{
			base.OnLevelInitialize();
			for (int i = 0; i < this.level; i++)
			{
				this.CreateWorker(i);
			}
			this.OnEvent<OnSpellStartedEvent>().Subscribe(delegate(OnSpellStartedEvent x)
			{
				if (x.spellType == eSpellType.BONUS_WORKER)
				{
					if (this.workerPrefab.name.Equals("Worker") || this.workerPrefab.name.Equals("SnowWorker"))
					{
						// The extra worker is appended, so it is the last entry in allworkers.
						this.CreateWorker(this.allworkers.Count);
						this.isAdditionalWorkerActive = true;
					}
				}
			});
			this.OnEvent<OnSpellStoppedEvent>().Subscribe(delegate(OnSpellStoppedEvent x)
			{
				if (x.spellType == eSpellType.BONUS_WORKER)
				{
					if (this.workerPrefab.name.Equals("Worker") || this.workerPrefab.name.Equals("SnowWorker"))
					{
						// The last entry in allworkers is removed, but only once that worker is
						// free.
						base.StartCoroutine(this.RemoveWorker(this.allworkers[this.allworkers.Count - 1]));
						this.isAdditionalWorkerActive = false;
					}
				}
			});
		}

		private IEnumerator RemoveWorker(WorkerEntity entity)
		{
			bool workerNotRemoved = true;
			while (workerNotRemoved)
			{
				// The coroutine polls once per frame until the worker is free, then takes it out
				// of the inside list and deactivates it.
				if (entity.IsFree())
				{
					if (this.workers.Contains(entity))
					{
						this.workers.Remove(entity);
					}
					this.DestroyWorker(entity);
					workerNotRemoved = false;
					this.RebuildIcons();
				}
				yield return new WaitForEndOfFrame();
			}
			// Capping maxSlotValue at level drops the extra slot icon the bonus worker may have
			// raised.
			if (this.maxSlotValue > this.level)
			{
				this.maxSlotValue = this.level;
			}
			this.RebuildIcons();
		}

		private void CreateWorker(int i)
		{
			GameObject workerObject = UnityEngine.Object.Instantiate(this.workerPrefab, this.GetEntryPoint(0), Quaternion.identity) as GameObject;
			workerObject.transform.parent = GameObject.Find("root").transform;
			workerObject.GetComponent<WorkerEntity>().home = this;
			// Every worker gets home slot 0.
			workerObject.GetComponent<WorkerEntity>().homeSlot = 0;
			RegisterWorkerCmd registerWorkerCmd = new RegisterWorkerCmd();
			registerWorkerCmd.worker = workerObject.GetComponent<WorkerEntity>();
			this.Publish(registerWorkerCmd);
			workerObject.GetComponent<WorkerEntity>().EnterHome();
			workerObject.GetComponent<WorkerEntity>().LoadConfig();
			workerObject.GetComponent<WorkerEntity>().SetSkinIndex(this.skinIdx);
			this.allworkers.Add(workerObject.GetComponent<WorkerEntity>());
		}

		public void DestroyWorker(WorkerEntity worker)
		{
			UnRegisterWorkerCmd unRegisterWorkerCmd = new UnRegisterWorkerCmd();
			unRegisterWorkerCmd.worker = worker;
			this.Publish(unRegisterWorkerCmd);
			this.RebuildIcons();
			this.allworkers.Remove(worker);
			// Removed workers are deactivated, not destroyed.
			worker.gameObject.SetActive(false);
		}

		public override void OnLevelIncrease()
		{
			base.OnLevelIncrease();
			this.CreateWorker(this.level - 1);
		}

		public void EnterWorker(WorkerEntity worker)
		{
			this.workers.Add(worker);
			// maxSlotValue keeps the highest occupancy reached. Example: after 3 workers were
			// inside at once and 2 left, it stays 3.
			this.maxSlotValue = ((this.maxSlotValue >= this.workers.Count) ? this.maxSlotValue : this.workers.Count);
			this.RebuildIcons();
		}

		public void ExitWorker(WorkerEntity worker)
		{
			this.workers.Remove(worker);
			this.RebuildIcons();
		}

		public void RebuildIcons()
		{
			for (int i = 0; i < this.slots.Length; i++)
			{
				// Example: level 2, bonus active, maxSlotValue 1 gives 3 visible slots, and slots
				// with an index below the count inside are shown enabled.
				int shownSlots = this.isAdditionalWorkerActive ? (this.level + 1) : this.level;
				if (i < Mathf.Max(this.maxSlotValue, shownSlots))
				{
					this.slots[i].ToggleVisible(true);
					this.slots[i].ToggleEnabled(i < this.workers.Count);
				}
				else
				{
					this.slots[i].ToggleVisible(false);
				}
			}
		}

		public bool CanProvideWorker(WorkerEntity.eWorkerType workerType)
		{
			// A building without a prefab provides no worker type.
			return this.workerPrefab != null && this.workerPrefab.GetComponent<WorkerEntity>().workerType == workerType;
		}

		public void SetSkin(int i)
		{
			// skinIdx is not changed here, so workers spawned later still get skinIdx.
			foreach (WorkerEntity worker in this.allworkers)
			{
				worker.SetSkinIndex(i);
			}
		}
	}
}
