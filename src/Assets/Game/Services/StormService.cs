/*
 * Runs a timed storm cycle during a game level, using config values read each time a game scene
 * loads. Update adds up elapsed time and switches between a waiting phase and a running phase. The
 * first storm starts after firstStartTime, each later one after a random delay between the min and
 * max restart times, and each lasts duration seconds. A start publishes a PlayFXCmd at once; two
 * seconds later it sends STORM_STARTED to the attached PlayMakerFSM and publishes
 * StartSnowStormEvent with the tap count and type. A stop sends STORM_STOPPED and publishes
 * StopSnowStormEvent, and unloading the game scene halts the cycle and cancels any pending delayed
 * start.
 */
using Game;
using Game.Components;
using Game.Services;
using UnityEngine;
using uFrame.IOC;
using uFrame.Kernel;
using System.Collections;
using System;
using System.Linq;
using UniRx;

namespace Assets.Game.Services
{
	/// <summary>
	/// Published two seconds after a storm begins; its values come from the storm_service_tapcount
	/// and storm_service_type config keys.
	/// </summary>
	public class StartSnowStormEvent
	{
		public int tapCount;
        public String type;
	}

	public class StopSnowStormEvent
	{
	}

	public class StormService : uFrame.Kernel.SystemServiceMonoBehavior
	{
		[uFrame.IOC.Inject]
		public global::Game.InputService inputService;

		[uFrame.IOC.Inject]
		public global::Game.Services.LevelSettingsService settingsService;

		private float firstStartTime;
		private float minTimeRestart;
		private float maxTimeRestart;
		private float duration;

		/// <summary>
		/// Seconds since the last start, stop or load; it is compared with firstStartTime,
		/// currentTimeRestart or duration depending on the phase.
		/// </summary>
		private float timeout;
		/// <summary>
		/// Wait before the next storm, drawn in StopSnowStorm; it is consulted only after the first
		/// storm has run.
		/// </summary>
		private float currentTimeRestart;
		private int tapCount;

        /// <summary>
        /// Set from storm_service_enabled on load and cleared on unload; while it is false, Update
        /// does nothing.
        /// </summary>
        private bool enabled;
        private bool hasStartedOnce;
        private bool snowStormRunning;
        private String stormType;
        private String stormFx;

		public StormService()
		{
		}

		public void Awake()
		{
            // Settings are reloaded and the storm timers reset on each game scene load.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Loaded && x.SceneRoot is GameScene).Subscribe(x => InitConfigValues());
            // Storms belong to the level being played: none once its scene unloads, nor a pending start.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded && x.SceneRoot is GameScene).Subscribe(x => { enabled = false; StopAllCoroutines(); });
		}

        public override void Setup()
        {
            base.Setup();
        }

		/// <summary>
		/// Resets the phase flags and timer before reading config, so every level starts in the
		/// waiting phase with the clock at zero. Missing keys fall back to the given defaults. With
		/// all timing defaults at 0, an enabled storm would start on the first frame and stop on
		/// the next.
		/// </summary>
		private void InitConfigValues()
		{
            hasStartedOnce = false;
            snowStormRunning = false;
            timeout = 0.0f;
            currentTimeRestart = 0.0f;
            enabled = settingsService.levelConfig.GetBool("storm_service_enabled", false);
            tapCount = settingsService.levelConfig.GetInt("storm_service_tapcount", 0);
            firstStartTime = settingsService.levelConfig.GetFloat("storm_service_firststarttime", 0.0f);
            minTimeRestart = settingsService.levelConfig.GetFloat("storm_service_mintimerestart", 0.0f);
            maxTimeRestart = settingsService.levelConfig.GetFloat("storm_service_maxtimerestart", 0.0f);
            duration = settingsService.levelConfig.GetFloat("storm_service_duration", 0.0f);
            stormType = settingsService.levelConfig.GetString("storm_service_type", "snow");
            stormFx = settingsService.levelConfig.GetString("storm_service_fx", "fx-blizzard-storm");
		}

		public void Update()
		{
            // The kernel check keeps the timer from advancing before uFrame has finished loading.
            if ((enabled == true) && (uFrame.Kernel.uFrameKernel.IsKernelLoaded == true))
			{
                timeout += Time.deltaTime;
                if (snowStormRunning == false)
				{
                    if (hasStartedOnce == false)
					{
                        if (timeout >= firstStartTime)
						{
							StartSnowStorm();
						}
					}
					else
					{
                        if (timeout >= currentTimeRestart)
						{
							StartSnowStorm();
						}
					}
				}
				else
				{
                    if (timeout >= duration)
					{
						StopSnowStorm();
					}
				}
			}
		}

		private void StartSnowStorm()
		{
            // Resetting timeout makes the running phase count from zero up to duration.
            timeout = 0.0f;
            snowStormRunning = true;
            hasStartedOnce = true;

			// The effect's own timeout is set to duration, matching the time until StopSnowStorm.
			Publish(new PlayFXCmd()
            {
               fxName = stormFx,
               position = Vector3.zero,
               timeout = duration
			});

            StartCoroutine(SendEvent());
		}

		private void StopSnowStorm()
		{
			timeout = 0.0f;
            snowStormRunning = false;
            // The float Random.Range returns a value from min to max, so min 20 and max 40 give a
            // wait anywhere from 20 to 40 seconds.
            currentTimeRestart = UnityEngine.Random.Range(minTimeRestart, maxTimeRestart);
            GetComponent<PlayMakerFSM>().SendEvent("STORM_STOPPED");
			Publish(new StopSnowStormEvent());
		}

		/// <summary>
		/// Both the FSM event and the published start event wait two seconds after the effect is
		/// requested.
		/// </summary>
		private IEnumerator SendEvent()
		{
			yield return new WaitForSeconds(2.0f);
			GetComponent<PlayMakerFSM>().SendEvent("STORM_STARTED");
			Publish(new StartSnowStormEvent()
			{
                tapCount = tapCount,
                type = stormType,
			});
		}
	}
}
