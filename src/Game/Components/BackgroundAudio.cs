/*
 * Holds only a sound name for other code to read.
 */
using UnityEngine;

namespace Game.Components
{
	public class BackgroundAudio : MonoBehaviour
	{
		public string audioName;
	}
}
