using System;
using UnityEngine;
using UniRx;

namespace Game.Classes.CharacterActions
{
	/// <summary>
	/// Waits until an open path leads from the character to the target. The path is asked for at
	/// the start and again after each change of the path network.
	/// </summary>
	public class CharacterTaskWaitForPath : CharacterTask
	{
		private GameObject target;
		private bool isNeedCheck = true;
		private IDisposable loadedSubscription;
		private IDisposable changedSubscription;

		public CharacterTaskWaitForPath(GameObject target)
		{
			this.target = target;
		}

		protected override void Begin()
		{
			loadedSubscription = character.OnEvent<EventPathLoaded>().Subscribe(x => isNeedCheck = true);
			changedSubscription = character.OnEvent<EventPathChanged>().Subscribe(x => isNeedCheck = true);
		}

		protected override bool Tick()
		{
			if (!isNeedCheck)
			{
				return false;
			}
			isNeedCheck = false;

			var request = new PathRequestEvent { from = character.gameObject, to = target };
			character.Publish(request);
			if (request.result != null && request.result.IsValid() && !request.result.IsBlocked())
			{
				Abort();
				return true;
			}
			return false;
		}

		public override void Abort()
		{
			if (loadedSubscription != null)
			{
				loadedSubscription.Dispose();
				changedSubscription.Dispose();
				loadedSubscription = null;
			}
		}
	}
}
