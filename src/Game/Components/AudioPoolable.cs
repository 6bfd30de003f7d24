/*
 * Wraps the GameObject's AudioSource for pooling. The pool name is the GameObject's name, and
 * release stops playback while fetch does nothing.
 */
using UnityEngine;

using Game.Classes;
using Game.Classes.Pool;

namespace Game.Components
{
	public class AudioPoolable : MonoBehaviour, IPoolable
	{
		AudioSource source;

		public void Awake()
		{
			source = GetComponent<AudioSource>();
		}

		public AudioSource GetSource()
		{
			return source;
		}

		public string GetPoolName()
		{
			return name;
		}

		public void OnPoolFetch()
		{

		}

		public void OnPoolRelease()
		{
			source.Stop();
		}
	}
}
