/*
 * A particle effect entity gathers every ParticleSystem beneath it at Awake and caches their
 * emission modules, so emission can be switched on and off as a group. Fetching from the pool
 * restarts all systems. Releasing stops them and clears owner and stopFlag.
 */
using UnityEngine;
namespace Game.Classes
{
	public class FXEntity : MapEntity
	{
		[HideInInspector]
		public Entity owner;

		[HideInInspector]
		public ParticleSystem[] pSystems = new ParticleSystem[0];

		private ParticleSystem.EmissionModule[] emissionModules;

		[HideInInspector]
		public bool stopFlag;

		public override void Awake()
		{
			base.Awake();
			this.isNeedAutoalign = false;
			this.pSystems = base.GetComponentsInChildren<ParticleSystem>();
			// Setting enabled on a cached emission module changes its particle system, because the
			// module struct refers back to that system.
			this.emissionModules = new ParticleSystem.EmissionModule[this.pSystems.Length];
			for (int i = 0; i < this.pSystems.Length; i++)
			{
				this.emissionModules[i] = this.pSystems[i].emission;
			}
		}

		public virtual bool IsPlaying()
		{
			// Live particles are counted, so this stays true after StopEmission until the last
			// particle dies.
			for (int i = 0; i < this.pSystems.Length; i++)
			{
				if (this.pSystems[i].particleCount > 0)
				{
					return true;
				}
			}
			return false;
		}

		public virtual bool IsEmissionEnabled()
		{
			// Only the first module is checked. An effect with no particle systems reports false.
			return this.emissionModules.Length > 0 && this.emissionModules[0].enabled;
		}

		public virtual void StartEmission()
		{
			for (int i = 0; i < this.emissionModules.Length; i++)
			{
				this.emissionModules[i].enabled = true;
			}
		}

		public virtual void StopEmission()
		{
			for (int i = 0; i < this.emissionModules.Length; i++)
			{
				this.emissionModules[i].enabled = false;
			}
		}

		public override void OnPoolFetch()
		{
			base.OnPoolFetch();
			for (int i = 0; i < this.pSystems.Length; i++)
			{
				// Stopping before playing restarts each system and its children from the
				// beginning.
				this.pSystems[i].Stop(true);
				this.pSystems[i].Play(true);
			}
		}

		public override void OnPoolRelease()
		{
			base.OnPoolRelease();
			for (int i = 0; i < this.pSystems.Length; i++)
			{
				this.pSystems[i].Stop(true);
			}
			this.stopFlag = false;
			this.owner = null;
		}
	}
}
