/*
 * A main living building that, when an OnStartAnimation animator is assigned, activates it and
 * sets LevelStarted on the LevelGameStart event. The subscription is made only after the base
 * Awake has run.
 */
using System;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
using UniRx;
namespace Game.Classes
{
	public class MainBuilding : LivingBuilding
	{
		public Animator OnStartAnimation;

		public override void Awake()
		{
			base.Awake();
			if (this.OnStartAnimation != null)
			{
				this.OnEvent<LevelGameStart>().Subscribe(delegate(LevelGameStart x)
				{
					this.OnStartAnimation.gameObject.SetActive(true);
					this.OnStartAnimation.SetBool("LevelStarted", true);
				});
			}
		}
	}
}
