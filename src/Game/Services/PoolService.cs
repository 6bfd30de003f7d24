using Game.Classes.Pool;
using uFrame.Kernel;
using UnityEngine;

namespace Game.Services
{
	/// <summary>
	/// Pools of entity copies, one per registered prototype, fetched by the prototype's name. Copies
	/// go under the prototype's parent, or under this service when the prototype has none, and are
	/// awake and hidden until fetched.
	/// </summary>
	public class PoolService : SystemServiceMonoBehavior
	{
		private PoolManager<Entity> poolManager;

		private PoolManager<Entity> Pools
		{
			get
			{
				if (poolManager == null)
				{
					poolManager = new PoolManager<Entity>(PopulateFunction, DestroyFunction);
				}
				return poolManager;
			}
		}

		/// <summary>
		/// A name registered already keeps its first prototype.
		/// </summary>
		public void Register(Entity original)
		{
			if (original != null && !Pools.Contains(original.GetPoolName()))
			{
				Pools.Create(original);
			}
		}

		/// <summary>
		/// Null for a name never registered.
		/// </summary>
		public Entity Fetch(string poolName)
		{
			return Pools.Contains(poolName) ? Pools.Fetch(poolName) : null;
		}

		public void Release(Entity instance)
		{
			Pools.Release(instance);
		}

		private Entity PopulateFunction(Entity original)
		{
			var root = Instantiate(original.gameObject);
			root.name = original.name;
			root.transform.SetParent(original.transform.parent != null ? original.transform.parent : transform);
			// Awake runs now, so the copy is set up before it is first released.
			root.SetActive(true);
			return root.GetComponent(original.GetType()) as Entity;
		}

		private void DestroyFunction(Entity entity)
		{
			Destroy(entity.gameObject);
		}
	}
}
