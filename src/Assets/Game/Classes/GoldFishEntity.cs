/*
 * A clickable map object alternates between hidden and visible on timers read from the
 * "clickobjects" config table. Update advances one shared timer. The fish is shown once a random
 * hidden period, drawn between minhiddentime and maxhiddentime, has passed, and it is hidden again
 * after visibletime. A click on the visible fish hides it. When a trail effect is assigned, the
 * click also flies that trail to the spell bar's current fill edge and publishes the configured
 * points there. Hiding and showing each reset the timer and play the fish effect.
 */
using System;
using System.Collections;
using Game;
using Game.Classes;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
namespace Assets.Game.Classes
{
	public class GoldFishEntity : ResourceMapEntity
	{
		private bool isActive;
		private float timer;

		/// <summary>
		/// Starting at float.MaxValue keeps the fish from appearing before LoadConfig draws a real
		/// hidden period through HideGoldFish.
		/// </summary>
		private float inactiveTimeout = float.MaxValue;
		private float minHiddenTime;
		private float maxHiddenTime;
		private float visibleTime;
		private float points;

		public GameObject openState;
		public GameObject closeState;

		public FXEntity trail;

		public override void Awake()
		{    
			base.Awake();
			this.isActive = false;
			this.timer = 0.0f;
			this.openState.SetActive(false);
			this.closeState.SetActive(false);
		}

		public override void LoadConfig()
		{
			base.LoadConfig();
			minHiddenTime = this.config.GetFloat("minhiddentime", 0.0f);
			maxHiddenTime = this.config.GetFloat("maxhiddentime", 0.0f);
			visibleTime = this.config.GetFloat("visibletime", 0.0f);
			points = this.config.GetFloat("points", 0.0f);
			// Loading ends in the hidden state, so the first hidden period is drawn from the
			// freshly read range.
			HideGoldFish();
		}

		public override string GetTableKey()
		{
			return "clickobjects";
		}

		public override void OnInputDown()
		{
			if (this.isActive)
			{
				// Hiding first clears isActive, so a second click in the same visible period does
				// nothing.
				HideGoldFish();
				// The tutorial switch-off, the points flight and the achievement count happen only
				// with a trail; without one the click just hides the fish.
				if (this.trail != null)
				{
					DisableTutorial();
					StartCoroutine(Moving());
					AchievementCounterEvent eventcmd = new AchievementCounterEvent();
					eventcmd.ev = "CLICK_ON_GOLDFISH";
					eventcmd.count = 1;
					this.Publish(eventcmd);
				}
			}
		}

		private IEnumerator Moving()
		{
			trail.StartEmission();
			Image image = GameObject.Find("Kernel/UICanvas/ui-spell-panel/spell-bar/fill-bar").GetComponent<Image>();
			Vector3[] corners = new Vector3[4];
			image.rectTransform.GetWorldCorners(corners);
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i].z = 1;
			}
			// The distance between corners 0 and 3 is the bar's width, which Lerp scales by the
			// fill amount to find the current fill edge.
			float distance = Vector2.Distance(corners[0], corners[3]);
			float filledWidth = Mathf.Lerp(0, distance, image.fillAmount);
			// Unity returns corners as bottom-left, top-left, top-right, bottom-right, so the
			// target's y is the bar's vertical middle. Example: for a bar 4 units wide at fill
			// 0.25, filledWidth is 1 and the target x is the left edge plus 1.
			Vector3 position = new Vector3(corners[0].x + filledWidth, (corners[0].y + corners[1].y) / 2, 0);
			Vector3 beginPosition = this.trail.transform.position;
			bool moving = true;
			float elapsed = 0;
			while (moving)
			{
				elapsed += Time.deltaTime;
				// The interpolation factor is elapsed seconds, which Vector3.Lerp clamps at 1, so
				// the flight takes about one second whatever the distance.
				trail.transform.position = Vector3.Lerp(beginPosition, position, elapsed);
				yield return null;
				// A squared distance below 0.05 means within about 0.22 units. Once elapsed
				// reaches 1 the trail sits exactly on the target, so the loop always ends.
				if ((trail.transform.position - position).sqrMagnitude < 0.05f)
				{
					PushPointsEvent cmd = new PushPointsEvent();
					cmd.points = points;
					this.Publish(cmd);
					moving = false;
					trail.StopEmission();
					PlayFXCmd fxCmd = new PlayFXCmd();
					fxCmd.fxName = "fx-gold-fish-ui";
					fxCmd.owner = this;
					fxCmd.timeout = 0.0f;
					fxCmd.position = trail.transform.position;
					this.Publish(fxCmd);
					// The trail is held at the bar for a second before it jumps back to the fish,
					// so the next flight starts from the fish.
					yield return new WaitForSeconds(1.0f);
					trail.transform.position = this.transform.position;
				}
			}
		}

		public override void Update()
		{
			// Timing and input only run while no input frame is open, so the fish's timers pause
			// under menus and windows. Before the kernel has registered the input service there is
			// no frame either.
			if (uFrameKernel.Container.Resolve<InputService>()?.GetCurrentFrame() == null) 
			{
				base.Update();
				if (!uFrameKernel.IsKernelLoaded)
				{
					return;
				}
				this.timer += Time.deltaTime;
				if (this.isActive)
				{		
					// While visible, the timer counts time since ShowGoldFish reset it.
					if (this.visibleTime <= this.timer)
					{
						HideGoldFish();
					}
				}
				else
				{
					if (this.inactiveTimeout <= this.timer)
					{
						ShowGoldFish();
						// The state machine is optional; the fish shows with or without it.
						if (this.fsm != null)
						{
							this.fsm.SendEvent("GOLDFISH_SHOW");
						}
					}	
				}
			}
		}

		private void HideGoldFish()
		{
			this.timer = 0.0f;
			this.inactiveTimeout = UnityEngine.Random.Range(minHiddenTime, maxHiddenTime);
			this.openState.SetActive(false);
			this.closeState.SetActive(true);
			this.isActive = false;

			PlayFXCmd cmd = new PlayFXCmd();
			cmd.fxName = "fx-gold-fish";
			cmd.owner = this;
			cmd.position = this.transform.position;
			cmd.timeout = 0.0f;
			this.Publish(cmd);

			SoundManager.GetInstance().PlaySound(transform.position, "fish_splash", false);
		}

		private void ShowGoldFish()
		{
			this.timer = 0.0f;
			this.openState.SetActive(true);
			this.closeState.SetActive(false);
			this.isActive = true;

			PlayFXCmd cmd = new PlayFXCmd();
			cmd.fxName = "fx-gold-fish";
			cmd.owner = this;
			cmd.position = this.transform.position;
			cmd.timeout = 0.0f;
			this.Publish(cmd);
		}
	}
}
