/*
 * Hands the configured track names to the sound manager's music playback on Awake.
 */
using UnityEngine;
using Game.Services;

namespace Game.Components
{
	public class MusicPlaylist : MonoBehaviour {

		public string[] tracks;

		public void Awake()
		{
			SoundManager.GetInstance().PlayMusic(tracks);
		}

	}
}
