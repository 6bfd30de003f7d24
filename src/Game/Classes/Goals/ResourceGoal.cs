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
			// Only the first resource from param_0 is used; an empty list throws when the goal is
			// built.
			this.resource = accessor.GetResources("param_0")[0];
		}

		public override bool IsComplete()
		{
			// Complete once the stored amount reaches the target; for example, 12 held against 10
			// counts as done.
			int count = uFrameKernel.Container.Resolve<ResourceManager>(null, false, new object[0]).GetCount(this.resource.Type);
			return count >= this.resource.Count;
		}

		public override string GetDescription()
		{
			int num = uFrameKernel.Container.Resolve<ResourceManager>(null, false, new object[0]).GetCount(this.resource.Type);
			// Shown progress is capped at the target, so 12 of 10 reads as 10 of 10.
			if (num > this.resource.Count)
			{
				num = this.resource.Count;
			}
			string newValue = this.header;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("current", num.ToString());
			dictionary.Add("target", this.resource.Count.ToString());
			// The header is a template that fills in {current} and {target}.
			return Template._(newValue, dictionary);
		}

		/// <summary>
		/// Highlights every map entity able to produce the goal's resource.
		/// </summary>
		public override GameObject[] GetTargets()
		{
			List<GameObject> list = new List<GameObject>();
			ResourceMapEntity[] array = UnityEngine.Object.FindObjectsOfType<ResourceMapEntity>();
			for (int i = 0; i < array.Length; i++)
			{
				ResourceMapEntity resourceMapEntity = array[i];
				if (resourceMapEntity.CanProduce(new Resource[]
				{
					this.resource
				}))
				{
					list.Add(resourceMapEntity.gameObject);
				}
			}
			return list.ToArray();
		}
	}
}
