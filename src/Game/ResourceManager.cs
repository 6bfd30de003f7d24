using System;
using System.Collections.Generic;
using System.Linq;
using Game.Services;
using uFrame.Kernel;
using UniRx;

namespace Game
{
	/// <summary>
	/// The player's resource counts. Each new game scene starts from the `resources` list of its
	/// levelbalance section; every change publishes EventResourcesChanged for each type touched.
	/// </summary>
	public class ResourceManager : SystemServiceMonoBehavior
	{
		private Dictionary<Resource.eType, int> counts = new Dictionary<Resource.eType, int>();

		public override void Setup()
		{
			base.Setup();

			this.OnEvent<SceneLoaderEvent>().Where(x => x.SceneRoot is GameScene && x.State == SceneState.Instantiated).Subscribe(x =>
			{
				GameSceneSettings settings = (x.SceneRoot as GameScene).Settings;
				IniSectionAccessor levelConfig = ConfigDatabase.instance.GetSection("levelbalance", "level_" + (settings != null ? settings.levelNumber : 0));
				counts.Clear();
				foreach (Resource.eType type in Enum.GetValues(typeof(Resource.eType)))
				{
					counts[type] = 0;
				}
				Change(levelConfig.GetResources("resources"), 1);
				foreach (Resource.eType type in Enum.GetValues(typeof(Resource.eType)))
				{
					Publish(new EventResourcesChanged() { Type = type, Count = counts[type] });
				}
			});

			this.OnEvent<PushResourcesCmd>().Subscribe(x => Changed(Change(x.resources, 1)));
			this.OnEvent<PopResourcesCmd>().Subscribe(x => Changed(Change(x.resources, -1)));
		}

		private Resource.eType[] Change(Resource[] resources, int sign)
		{
			if (resources == null)
			{
				return new Resource.eType[0];
			}
			foreach (Resource resource in resources)
			{
				counts[resource.Type] = GetCount(resource.Type) + sign * resource.Count;
			}
			return resources.Select(r => r.Type).Distinct().ToArray();
		}

		private void Changed(Resource.eType[] types)
		{
			foreach (Resource.eType type in types)
			{
				Publish(new EventResourcesChanged() { Type = type, Count = counts[type] });
			}
		}

		public int GetCount(Resource.eType type)
		{
			int count;
			return counts.TryGetValue(type, out count) ? count : 0;
		}

		public Dictionary<Resource.eType, int> GetResources()
		{
			return new Dictionary<Resource.eType, int>(counts);
		}

		/// <summary>
		/// Repeated types add up: 3 wood plus 2 wood needs 5 wood.
		/// </summary>
		public bool HasResources(Resource[] resources)
		{
			return GetNotEnoughResources(resources).Length == 0;
		}

		/// <summary>
		/// The need of each type the stock cannot cover, e.g. 5 wood needed with 2 in stock gives
		/// 5 wood (the refusal hint shows it red against the stock).
		/// </summary>
		public Resource[] GetNotEnoughResources(Resource[] resources)
		{
			if (resources == null)
			{
				return new Resource[0];
			}
			return resources.GroupBy(r => r.Type)
				.Select(g => new Resource(g.Key, g.Sum(r => r.Count)))
				.Where(r => r.Count > GetCount(r.Type))
				.ToArray();
		}
	}
}
