/*
 * A base class for level goals built from one ini section keeps the id, showAfter and translated
 * header. By default a goal is never complete, describes itself by its header and has no targets.
 * Update returns IsComplete on each call. OnHighlightStart asks GetTargets once and keeps that
 * array. Ticks re-pulse those same objects, and stop resets their extra highlight and drops the
 * array. Ticks and stop do nothing until a start has run.
 */
using UnityEngine;
using Game.Utils;
namespace Game.Classes.Goals
{
	public class BaseGoal
	{
		public string showAfter;

		public string id;

		public string header;

		public IniSectionAccessor accessor;

		private GameObject[] highlighted;

		public BaseGoal(IniSectionAccessor accessor)
		{
			this.accessor = accessor;
			// showAfter stays null when the key is missing.
			this.showAfter = accessor.GetString("showAfter", null);
			this.id = accessor.GetString("id", string.Empty);
			// The header is translated once, at construction.
			this.header = TR._(accessor.GetString("header", string.Empty));
		}

		public virtual void OnEvent(string ev, params object[] data)
		{
		}

		public virtual bool Update()
		{
			return this.IsComplete();
		}

		public virtual string GetDescription()
		{
			return this.header;
		}

		public virtual bool IsComplete()
		{
			return false;
		}

		public virtual void Stop()
		{
		}

		public virtual void OnHighlightTick()
		{
			if (this.highlighted != null)
			{
				for (int i = 0; i < this.highlighted.Length; i++)
				{
					GameObject target = this.highlighted[i];
					if (target != null)
					{
						target.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		public virtual GameObject[] GetTargets()
		{
			return new GameObject[0];
		}

		public virtual void OnHighlightStart()
		{
			this.highlighted = this.GetTargets();
			for (int i = 0; i < this.highlighted.Length; i++)
			{
				GameObject target = this.highlighted[i];
				// Targets get 0.2 extra highlight while the goal is highlighted.
				target.SendMessage("SetHighlightAdditionalValue", 0.2f, SendMessageOptions.DontRequireReceiver);
				target.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
			}
		}

		public virtual void OnHighlightStop()
		{
			if (this.highlighted != null)
			{
				for (int i = 0; i < this.highlighted.Length; i++)
				{
					GameObject target = this.highlighted[i];
					if (target != null)
					{
						// Zero removes the extra highlight added at start.
						target.SendMessage("SetHighlightAdditionalValue", 0f, SendMessageOptions.DontRequireReceiver);
					}
				}
				// With the array cleared, later ticks do nothing until the next start.
				this.highlighted = null;
			}
		}
	}
}
