using UnityEngine;
using uFrame.Kernel;
using Game.Classes.Pool;

namespace Game
{
	/// <summary>
	/// Base of every game object with logic. Per-frame work goes into OnUpdate, which runs only
	/// once the kernel has reached this entity. Pooled copies are shown on fetch and hidden on
	/// release.
	/// </summary>
	public class Entity : uFrameComponent, IPoolable
	{
		private bool isKernelLoaded;

		public virtual void Awake()
		{
		}

		public override void KernelLoaded()
		{
			base.KernelLoaded();
			isKernelLoaded = true;
		}

		public virtual void Update()
		{
			if (IsNeedUpdate())
			{
				OnUpdate();
			}
		}

		public virtual void OnUpdate()
		{
		}

		public bool IsNeedUpdate()
		{
			return isKernelLoaded;
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public Vector3 GetPosition()
		{
			return transform.position;
		}

		public string GetPoolName()
		{
			return name;
		}

		public virtual void OnPoolFetch()
		{
			gameObject.SetActive(true);
		}

		public virtual void OnPoolRelease()
		{
			gameObject.SetActive(false);
		}
	}
}
