/*
 * Holds the command types that add and remove workers, and the service that keeps them in one list
 * and answers queries. TaskService uses it to check whether a worker type has enough members, to
 * pick a free worker for a pending task, and to find the workers bound to a task or target so a
 * cancel can reach them. Each query filters out null entries before it looks at worker fields.
 */
using UnityEngine;
using uFrame.IOC;

using Game.Classes;

namespace Game.Services
{
	public class RegisterWorkerCmd
	{
		public WorkerEntity worker;
	}

	public class UnRegisterWorkerCmd
	{
		public WorkerEntity worker;
	}
}

namespace Game.Services
{
	using System.Collections.Generic;
	using System.Linq;
	using Game.Classes;
	using uFrame.Kernel;
	using UniRx;

	/// <summary>
	/// Registry of the level's workers, filled by RegisterWorkerCmd / UnRegisterWorkerCmd and
	/// emptied when a game scene unloads. Queries keep registration order.
	/// </summary>
	public class WorkerManager : SystemServiceMonoBehavior
	{
		private List<WorkerEntity> workers = new List<WorkerEntity>();

		public override void Setup()
		{
			base.Setup();

			this.OnEvent<RegisterWorkerCmd>().Subscribe(x =>
			{
				// Repeated registrations are ignored, so each worker is in the list once and the
				// counts used by IsHaveWorkers are not inflated.
				if (!workers.Contains(x.worker))
				{
					workers.Add(x.worker);
				}
			});

			this.OnEvent<UnRegisterWorkerCmd>().Subscribe(x => workers.Remove(x.worker));

			// The list is cleared only when a GameScene unloads; other scene unloads keep it.
			this.OnEvent<SceneLoaderEvent>().Where(x => x.SceneRoot is GameScene && x.State == SceneState.Unloaded).Subscribe(x => workers.Clear());
		}

		private IEnumerable<WorkerEntity> GetWorkers(WorkerEntity.eWorkerType workerType)
		{
			return workers.Where(x => x != null && x.workerType == workerType);
		}

		public WorkerEntity GetFreeWorker(WorkerEntity.eWorkerType workerType)
		{
			return GetWorkers(workerType).FirstOrDefault(x => x.IsFree());
		}

		public bool IsHaveFreeWorker(WorkerEntity.eWorkerType workerType)
		{
			return GetFreeWorker(workerType) != null;
		}

		public WorkerEntity GetWorker(WorkerEntity.eWorkerType workerType)
		{
			return GetWorkers(workerType).FirstOrDefault();
		}

		public bool IsHaveWorker(WorkerEntity.eWorkerType workerType)
		{
			return GetWorker(workerType) != null;
		}

		public bool IsHaveWorkers(WorkerEntity.eWorkerType workerType, int count)
		{
			// Counts busy and free workers alike: with two busy workers of the type, a count of 2
			// still returns true.
			return GetWorkers(workerType).Count() >= count;
		}

		public WorkerEntity[] GetWorkersForTask(Task task)
		{
			return workers.Where(x => x != null && x.GetCurrentTask() == task).ToArray();
		}

		public WorkerEntity[] GetWorkersForTaskTarget(ITaskTarget target)
		{
			// The null check on the current task comes before reading its target, so idle workers
			// are skipped instead of throwing.
			return workers.Where(x => x != null && x.GetCurrentTask() != null && x.GetCurrentTask().target == target).ToArray();
		}
	}
}
