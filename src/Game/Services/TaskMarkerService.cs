/*
 * Shows pooled marker objects over task targets. Setup registers the original prefab with
 * PoolService, so it has to run before any marker is fetched. ShowTaskMarkerCmd fetches a copy,
 * moves it to the target's marker position and records it in taskMarkers. HideTaskMarkerCmd
 * releases a recorded marker for that target back to the pool. When any scene unloads, every
 * marker still recorded is released and the list is emptied.
 */
using System;
using UnityEngine;
using uFrame.IOC;

using System.Collections.Generic;
using uFrame.Kernel;
using Game.Classes;
using System.Linq;

using UniRx;

namespace Game.Services
{
	using Game.Classes;

	public class ShowTaskMarkerCmd
	{
		public ITaskTarget target;
	}

	public class HideTaskMarkerCmd
	{
		public ITaskTarget target;
	}

	public class TaskMarkerService : SystemServiceMonoBehavior
	{
		List<TaskMarkerEntity> taskMarkers = new List<TaskMarkerEntity>();

		[Inject]
		public PoolService poolService;

		public TaskMarkerEntity original;

		public override void Setup()
		{
			base.Setup();

			poolService.Register(original);

			this.OnEvent<ShowTaskMarkerCmd>().Subscribe(x =>
			{
				this.ShowMarker(x.target);
			});

			this.OnEvent<HideTaskMarkerCmd>().Subscribe(x =>
			{
				this.HideMarker(x.target);
			});

			this.OnEvent<SceneLoaderEvent>().Where(x => { return x.State == uFrame.Kernel.SceneState.Unloaded; }).Subscribe(x =>
			{
				// Markers still shown go back to the pool when the scene unloads.
				this.taskMarkers.ForEach(poolService.Release);
				this.taskMarkers.Clear();
			});
		}

		private void ShowMarker(ITaskTarget target)
		{
			TaskMarkerEntity marker = poolService.Fetch(original.name) as TaskMarkerEntity;
			marker.transform.position = target.GetTaskMarkerPosition();
			marker.target = target;

			taskMarkers.Add(marker);
		}

		private void HideMarker(ITaskTarget target)
		{
			for (int i = 0; i < taskMarkers.Count; i++)
			{
				// Only the first marker found for the target is released; a second Show for the
				// same target leaves an extra marker up until the scene unloads.
				if (taskMarkers[i].target == target)
				{
					poolService.Release(taskMarkers[i]);
					taskMarkers.RemoveAt(i);
					break;
				}
			}
		}
	}
}
