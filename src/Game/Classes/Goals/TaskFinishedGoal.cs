/*
 * A goal tracks the guids listed under "param". Each event whose name matches and whose first data
 * item is a still-pending guid removes that guid. The goal is complete when none remain, so an
 * empty list is complete at once. Targets are entities with a pending guid, plus attention
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uFrame.Kernel;
using UnityEngine;
namespace Game.Classes.Goals
{
	public class TaskFinishedGoal : BaseGoal
	{
		private string[] guids;

		private List<string> pendingGuids;

		private int count;

		private string ev;

		private string[] attention;

		public TaskFinishedGoal(IniSectionAccessor accessor) : base(accessor)
		{
			this.guids = accessor.GetStringArray("param");
			// count starts equal to the number of pending guids and falls by one with each
			// removal, so the two stay in step.
			this.count = this.guids.Length;
			this.ev = accessor.GetString("event", string.Empty);
			this.pendingGuids = new List<string>(this.guids);
			this.attention = accessor.GetStringArray("attention");
		}

		public override bool IsComplete()
		{
			return this.count == 0;
		}

		public override string GetDescription()
		{
			return this.header;
		}

		public override void OnEvent(string ev, params object[] data)
		{
			base.OnEvent(ev, data);
			// Only a guid still pending counts, so a repeated event for the same guid changes
			// nothing.
			if (this.ev == ev.ToLower() && data.Length > 0 && data[0] is string && this.pendingGuids.IndexOf(data[0] as string) > -1)
			{
				this.count--;
				this.pendingGuids.Remove(data[0] as string);
			}
		}

		public override GameObject[] GetTargets()
		{
			ResourceMapEntity[] entities = UnityEngine.Object.FindObjectsOfType<ResourceMapEntity>();
			List<GameObject> targets = new List<GameObject>();
			for (int i = 0; i < entities.Length; i++)
			{
				ResourceMapEntity resourceMapEntity = entities[i];
				for (int j = 0; j < this.pendingGuids.Count; j++)
				{
					// The test runs once per pending guid, so an attention entity is added once
					// for each pending guid and not at all once none remain.
					if (resourceMapEntity.guid == this.pendingGuids[j] || Array.IndexOf<string>(this.attention, resourceMapEntity.guid) > -1)
					{
						targets.Add(resourceMapEntity.gameObject);
					}
				}
			}
			return targets.ToArray();
		}
	}
}
