/*
 * A worker that, after the base setup, switches to skin layer 1 when the current level index is
 * above 10.
 */
using Game.Services;

using UnityEngine;

namespace Game.Classes
{
	public class WorkerSmallBrotherEntity : WorkerEntity
	{

		public override void KernelLoaded()
		{
			base.KernelLoaded();

			LevelSettingsService levelSettingsService = uFrame.Kernel.uFrameKernel.Container.Resolve<LevelSettingsService>();
			int levelIndex = levelSettingsService.currentLevel;

			if (levelIndex > 10)
			{
				SetSkinIndex(1);
			}
		}

	}
}
