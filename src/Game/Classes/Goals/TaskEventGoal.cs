/*
 * A goal completes once an event with its configured name arrives. Its targets are the entity
 * whose guid matches the configured guid, plus any entity listed under "attention".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using uFrame.Kernel;
using UnityEngine;
namespace Game.Classes.Goals
{
	public class TaskEventGoal : BaseGoal
	{
		private string ev;

		private string guid;

		private string[] attention;

		private bool isComplete;

		public TaskEventGoal(IniSectionAccessor accessor) : base(accessor)
		{
			this.ev = accessor.GetString("event", string.Empty);
			this.guid = accessor.GetString("guid", string.Empty);
			this.attention = accessor.GetStringArray("attention");
			UnityEngine.Debug.Log("Length:" + this.attention.Length);
		}

		public override bool IsComplete()
		{
			return this.isComplete;
		}

		public override string GetDescription()
		{
			return this.header;
		}

		public override void OnEvent(string ev, params object[] data)
		{
			base.OnEvent(ev, data);
			// Only the incoming name is lowercased, so a configured name with capitals never
			// matches. Once set, completion never clears.
			if (this.ev == ev.ToLower())
			{
				this.isComplete = true;
			}
		}

		public override GameObject[] GetTargets()
		{
			ResourceMapEntity[] entities = UnityEngine.Object.FindObjectsOfType<ResourceMapEntity>();
			List<GameObject> targets = new List<GameObject>();
			for (int i = 0; i < entities.Length; i++)
			{
				ResourceMapEntity resourceMapEntity = entities[i];
				// An empty guid matches no entity by guid, but attention entries still match.
				if ((resourceMapEntity.guid == this.guid && !string.IsNullOrEmpty(this.guid)) || Array.IndexOf<string>(this.attention, resourceMapEntity.guid) > -1)
				{
					targets.Add(resourceMapEntity.gameObject);
				}
			}
			return targets.ToArray();
		}
	}
}
