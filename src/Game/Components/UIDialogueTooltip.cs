/*
 * Fills a tooltip with a sprite looked up by name and a translated text. Both use child components
 * found once in Awake, so Setup requires Awake to have run.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Utils;

namespace Game.Components
{ 
	public class UIDialogueTooltip : MonoBehaviour {

		private Image icon;
		private Text text;

		public void Awake()
		{
			icon = transform.FindChild("icon/Image").GetComponent<Image>();
			text = transform.FindChild("back/Text").GetComponent<Text>();
		}

		public void Setup(string icon, string text)
		{
			this.icon.sprite = SpriteDatabase.GetSprite(icon);
			this.text.text = TR._(text);
		}
	}
}
