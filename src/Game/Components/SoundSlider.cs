/*
 * A UI Slider that also raises an inspector-assigned UnityEvent when the pointer is released,
 * after the base slider has handled the release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Game.Components
{
	public class SoundSlider : Slider
	{
		public UnityEvent OnPointerUpCallback;

		public override void OnPointerUp(PointerEventData eventData)
		{
			base.OnPointerUp (eventData);

			if (OnPointerUpCallback != null) {
				OnPointerUpCallback.Invoke ();
			}
		}


	}
}
