/*
 * Options live in static fields and are read from and written to UserProfileManager.storage under
 * "options." keys. Each audio setter calls ApplyVolumes, which sets the screen mode and then turns
 * 0..100 volumes into decibels for the mixers. GetPossibleOptions wraps each of the six options as
 * a text getter and setter.
 */
using System;
using System.Globalization;
using Game.Services;
using UnityEngine;

namespace Game.Classes
{
	/// <summary>
	/// Player options, kept in UserProfileManager's global settings table (settings.dat). Setting
	/// a volume or the sound switch reaches the SoundManager's mixers at once; SaveOptions writes
	/// the values to disk.
	/// </summary>
	public static class OptionsManager
	{
		/// <summary>
		/// Lets a caller read and restore an option as text without knowing its type.
		/// </summary>
		public interface IOption
		{
			string GetCurrentValue();
			void SetValue(string value);
		}

		/// <summary>
		/// Adapter that turns a pair of closures into an IOption.
		/// </summary>
		private class Option : IOption
		{
			private readonly Func<string> get;
			private readonly Action<string> set;

			public Option(Func<string> get, Action<string> set)
			{
				this.get = get;
				this.set = set;
			}

			public string GetCurrentValue()
			{
				return get();
			}

			public void SetValue(string value)
			{
				set(value);
			}
		}

		/// <summary>
		/// Exposed mixer parameter names that SetMixer writes.
		/// </summary>
		public const string MusicMixerParameter = "MusicVolume";
		public const string SFXMixerParameter = "SFXVolume";

		/// <summary>
		/// Set to true only by LoadOptions.
		/// </summary>
		public static bool isLoaded = false;

		/// <summary>
		/// Percent, 0..100. SetMixer divides it by 100 before converting it to decibels.
		/// </summary>
		private static float musicVolume = 100;
		private static float sfxVolume = 100;
		private static bool soundEnabled = true;

		/// <summary>
		/// Plain fields: setting one applies nothing until ApplyVolumes runs through a volume
		/// setter or LoadOptions.
		/// </summary>
		public static bool Fullscreen = true;
		public static bool Tutorial = true;
		public static bool SystemCursor = false;

		/// <summary>
		/// 0..100.
		/// </summary>
		public static float MusicVolume
		{
			get { return musicVolume; }
			set { musicVolume = value; ApplyVolumes(); }
		}

		public static float SFXVolume
		{
			get { return sfxVolume; }
			set { sfxVolume = value; ApplyVolumes(); }
		}

		public static bool SoundEnabled
		{
			get { return soundEnabled; }
			set { soundEnabled = value; ApplyVolumes(); }
		}

		/// <summary>
		/// Reads the stored options; a key never saved keeps its default.
		/// </summary>
		public static void LoadOptions()
		{
			// The returned instance is not used; only the call matters here.
			UserProfileManager.GetInstance();
			musicVolume = Stored("options.musicvolume", musicVolume);
			sfxVolume = Stored("options.sfxvolume", sfxVolume);
			soundEnabled = Stored("options.soundenabled", soundEnabled);
			Fullscreen = Stored("options.fullscreen", Fullscreen);
			Tutorial = Stored("options.tutorial", Tutorial);
			SystemCursor = Stored("options.systemcursor", SystemCursor);
			isLoaded = true;
			// Runs once, after every field is read, so the mixers and the screen get all the
			// loaded values together.
			ApplyVolumes();
		}

		public static void SaveOptions()
		{
			UserProfileManager manager = UserProfileManager.GetInstance();
			// Values are stored as float and bool, the types the Stored helpers read back.
			UserProfileManager.storage["options.musicvolume"] = musicVolume;
			UserProfileManager.storage["options.sfxvolume"] = sfxVolume;
			UserProfileManager.storage["options.soundenabled"] = soundEnabled;
			UserProfileManager.storage["options.fullscreen"] = Fullscreen;
			UserProfileManager.storage["options.tutorial"] = Tutorial;
			UserProfileManager.storage["options.systemcursor"] = SystemCursor;
			manager.Save();
		}

		/// <summary>
		/// Every option as text, in a fixed order, so a window can note them and put them back.
		/// </summary>
		public static IOption[] GetPossibleOptions()
		{
			// An option has no name, so its position in this array identifies it. Floats use the
			// invariant culture, so "0.5" round-trips under any locale, and bool.Parse accepts
			// only "True" or "False", ignoring case.
			return new IOption[]
			{
				new Option(() => MusicVolume.ToString(CultureInfo.InvariantCulture), v => MusicVolume = float.Parse(v, CultureInfo.InvariantCulture)),
				new Option(() => SFXVolume.ToString(CultureInfo.InvariantCulture), v => SFXVolume = float.Parse(v, CultureInfo.InvariantCulture)),
				new Option(() => SoundEnabled.ToString(), v => SoundEnabled = bool.Parse(v)),
				new Option(() => Fullscreen.ToString(), v => Fullscreen = bool.Parse(v)),
				new Option(() => Tutorial.ToString(), v => Tutorial = bool.Parse(v)),
				new Option(() => SystemCursor.ToString(), v => SystemCursor = bool.Parse(v))
			};
		}

		/// <summary>
		/// A 0..1 volume as mixer decibels: 20*log10(v), 1 -> 0 dB, 0.5 -> about -6 dB, 0 -> -80 dB
		/// (the mixer's silence).
		/// </summary>
		public static float PreprocessVolume(float volume01)
		{
			// 20*log10(0.0001) is -80, so anything at or below it is silence, and 0 never reaches
			// the logarithm.
			if (volume01 <= 0.0001f)
			{
				return -80f;
			}

			// Min caps the input at 1, so the result is never above 0 dB. Example: 50 becomes 0.5,
			// which gives about -6.02 dB.
			return Math.Max(-80f, 20f * (float)Math.Log10(Math.Min(volume01, 1f)));
		}

		private static void ApplyVolumes()
		{
			// The screen mode is reapplied on every volume change too.
			Screen.fullScreen = Fullscreen;
			SoundManager soundManager = UnityEngine.Object.FindObjectOfType<SoundManager>();
			// With no SoundManager in the scene, the values stay stored and reach the mixers on a
			// later call.
			if (soundManager == null)
			{
				return;
			}

			SetMixer(soundManager.musicMixer, MusicMixerParameter, musicVolume);
			SetMixer(soundManager.sfxMixer, SFXMixerParameter, sfxVolume);
		}

		private static void SetMixer(UnityEngine.Audio.AudioMixerGroup group, string parameter, float volume)
		{
			if (group != null)
			{
				// Sound off forces -80 dB but keeps the stored volumes, so switching sound back on
				// restores them.
				group.audioMixer.SetFloat(parameter, soundEnabled ? PreprocessVolume(volume / 100f) : -80f);
			}
		}

		private static float Stored(string key, float defaultValue)
		{
			// Checking the key first lets a never-saved option keep its default.
			return UserProfileManager.storage.ContainsKey(key) ? UserProfileManager.GetStorageFloat(key) : defaultValue;
		}

		private static bool Stored(string key, bool defaultValue)
		{
			return UserProfileManager.storage.ContainsKey(key) ? UserProfileManager.GetStorageBool(key) : defaultValue;
		}
	}
}
