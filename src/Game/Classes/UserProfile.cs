using System;
using System.Collections;

namespace Game.Classes
{
	/// <summary>
	/// One player's saved state; UserProfileManager writes it to &lt;GetDirectory()&gt;/profile.dat.
	/// storage holds the progress (ints, bools, ScoreData[]) and the achievement counters.
	/// </summary>
	[Serializable]
	public class UserProfile
	{
		private const string GameModeKey = "game_mode";
		private const string CounterPrefix = "counter_";

		public string name;
		public bool selected;
		public Hashtable storage = new Hashtable();

		public UserProfile(string name)
		{
			this.name = name;
		}

		public string GetDirectory()
		{
			return UserProfileManager.GetSaveDirectory() + UserProfileManager.GetHash(name);
		}

		public eGameMode GetGameMode()
		{
			return GetStorageObject<eGameMode>(GameModeKey);
		}

		public void SetGameMode(eGameMode mode)
		{
			storage[GameModeKey] = mode;
			UserProfileManager.GetInstance().Save();
		}

		/// <summary>
		/// "latest_level" in challenge mode becomes "challenge_latest_level", so each mode keeps
		/// its own progress.
		/// </summary>
		public string MODE_PREFIX(string key)
		{
			return GetGameMode().ToString().ToLower() + "_" + key;
		}

		/// <summary>
		/// A missing key, or a value of another type, gives the type's default.
		/// </summary>
		public T GetStorageObject<T>(string key)
		{
			object value = storage[key];
			return value is T ? (T)value : default(T);
		}

		public int GetStorageInt(string key)
		{
			return GetStorageObject<int>(key);
		}

		public int GetCounter(string ev)
		{
			return GetStorageInt(CounterPrefix + ev);
		}

		/// <summary>Saved at once, so counts and unlocks survive quitting mid-level.</summary>
		public void IncreaseCounter(string ev, int count)
		{
			storage[CounterPrefix + ev] = GetCounter(ev) + count;
			UserProfileManager.GetInstance().Save();
		}
	}
}
