/*
 * Shows a slot's "enabled" or "disabled" child and can hide the whole slot. ToggleEnabled looks
 * the children up again if they are not cached yet, which covers calls made before Awake has run
 * on an inactive slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
	public class UIClipSlot : MonoBehaviour {

		private GameObject enabled;
		private GameObject disabled;

		public void Awake()
		{
			enabled = transform.FindChild("enabled").gameObject;
			disabled = transform.FindChild("disabled").gameObject;
		}

		public void ToggleVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public void ToggleEnabled(bool isEnabled)
		{

			if(enabled == null || disabled == null) {
				enabled = transform.FindChild("enabled").gameObject;
				disabled = transform.FindChild("disabled").gameObject;
			}

			if(enabled != null && disabled != null) {

				enabled.SetActive(isEnabled);
				disabled.SetActive(!isEnabled);
				
			} 
		}
	}

}
