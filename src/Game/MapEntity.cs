using UnityEngine;

namespace Game
{
	/// <summary>
	/// An object placed on the level map. Its config section is read from the table GetTableKey
	/// under the key GetConfigKey, once, and kept until _config is cleared. LoadConfig runs when the
	/// kernel reaches the object, after every Awake, before the subclasses' own KernelLoaded work.
	/// </summary>
	public class MapEntity : Entity
	{
		public string id;
		public string guid;
		public SpriteRenderer[] spriteRenderers;
		/// <summary>
		/// Keeps z equal to a small multiple of y, so objects lower on the map draw in front.
		/// </summary>
		public bool isNeedAutoalign = true;
		/// <summary>
		/// Local offsets of the places where workers stand or enter; index = slot.
		/// </summary>
		public Vector3[] entryPoints = new Vector3[0];

		protected IniSectionAccessor _config;

		public IniSectionAccessor config
		{
			get
			{
				if (_config == null)
				{
					_config = ConfigDatabase.GetProjectInstance().GetSection(GetTableKey(), GetConfigKey());
				}
				return _config;
			}
		}

		public override void Awake()
		{
			base.Awake();
			if (spriteRenderers == null || spriteRenderers.Length == 0)
			{
				spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
			}
			Autoalign();
		}

		public override void KernelLoaded()
		{
			base.KernelLoaded();
			LoadConfig();
		}

		public virtual void LateUpdate()
		{
			Autoalign();
		}

		private void Autoalign()
		{
			if (isNeedAutoalign)
			{
				Vector3 position = transform.position;
				transform.position = new Vector3(position.x, position.y, position.y * 0.01f);
			}
		}

		public virtual string GetTableKey()
		{
			return "mapobjects";
		}

		/// <summary>
		/// The id; an object without one reads an empty section, so every default applies.
		/// </summary>
		public virtual string GetConfigKey(int overrideLevel = -1)
		{
			return id ?? string.Empty;
		}

		/// <summary>
		/// Subclasses read their keys from config here.
		/// </summary>
		public virtual void LoadConfig()
		{
		}

		public virtual void OnInputDown()
		{
		}

		public virtual void OnInputDownAlternate()
		{
		}

		public virtual void OnInputEnter()
		{
		}

		public virtual void OnInputExit()
		{
		}

		/// <summary>
		/// One idle pulse of the highlight shader (the Highlighter on this object).
		/// </summary>
		public void AnimateShaderHighlight()
		{
			gameObject.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
		}
	}
}
