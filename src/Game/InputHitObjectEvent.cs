/*
 * Event data: the object that was hit and the kind of input that hit it.
 */
using UnityEngine;

namespace Game
{
	public class InputHitObjectEvent
	{
		public GameObject gameObject;
		public eInputType inputType;
	}
}
