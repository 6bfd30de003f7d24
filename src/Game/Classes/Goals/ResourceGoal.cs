/*
 * A goal is met once the ResourceManager holds at least the amount of one resource. That resource
 * is the first entry of param_0. The description fills the header template with the current and
 * target amounts. The targets are the map entities that can produce that resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uFrame.Kernel;
using UnityEngine;
using Game.Utils;
namespace Game.Classes.Goals
{
	public class ResourceGoal : BaseGoal
	{
		protected Resource resource;

		public ResourceGoal(IniSectionAccessor accessor) : base(accessor)
		{
			// Only the first resource listed under param_0 is used.
			this.resource = accessor.GetResources("param_0")[0];
		}

		public override bool IsComplete()
		{
			// The count is read live on each call, so the goal can go back to incomplete if
			// resources are spent.
			int count = uFrameKernel.Container.Resolve<ResourceManager>().GetCount(this.resource.Type);
			return count >= this.resource.Count;
		}

		public override string GetDescription()
		{
			int count = uFrameKernel.Container.Resolve<ResourceManager>().GetCount(this.resource.Type);
			// The current amount is capped at the target. Example: holding 120 against a target of
			// 100 shows current 100.
			if (count > this.resource.Count)
			{
				count = this.resource.Count;
			}
			Dictionary<string, string> values = new Dictionary<string, string>();
			values.Add("current", count.ToString());
			values.Add("target", this.resource.Count.ToString());
			return Template._(this.header, values);
		}

		public override GameObject[] GetTargets()
		{
			List<GameObject> targets = new List<GameObject>();
			ResourceMapEntity[] entities = UnityEngine.Object.FindObjectsOfType<ResourceMapEntity>();
			for (int i = 0; i < entities.Length; i++)
			{
				ResourceMapEntity resourceMapEntity = entities[i];
				if (resourceMapEntity.CanProduce(new Resource[]
				{
					this.resource
				}))
				{
					targets.Add(resourceMapEntity.gameObject);
				}
			}
			return targets.ToArray();
		}
	}
}
