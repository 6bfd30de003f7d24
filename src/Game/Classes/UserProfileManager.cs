/*
 * Loads, holds and writes player profiles and a shared settings table in a folder under the user's
 * application data. The constructor registers itself as the static instance. It reads the list of
 * names from profiles.dat, then reads each profile from a subfolder named by GetHash of its name,
 * then reads the settings Hashtable from settings.dat. Save writes all three back, and
 * CreateProfile and RemoveProfile call it after changing the array. Selection is a flag on each
 * profile, and GetCurrentProfile falls back to the first profile or can create a "test" one.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Game.Utils;

namespace Game.Classes
{
	public class UserProfileManager
	{
		public static UserProfileManager instance;
		public static Hashtable storage = new Hashtable();

		public UserProfile[] profiles = new UserProfile[0];

		public UserProfileManager()
		{
			instance = this;

			// When profiles.dat exists but fails CheckDeserialize, profiles stays empty and
			// nothing is deleted.
			if (File.Exists(UserProfileManager.GetSaveDirectory() + "profiles.dat"))
			{
			    if (BinarySerializer.CheckDeserialize(UserProfileManager.GetSaveDirectory() + "profiles.dat"))
			    {
			        string[] names = BinarySerializer.Deserialize(UserProfileManager.GetSaveDirectory() + "profiles.dat") as string[];

			        if (names != null)
			        {
			            profiles = new UserProfile[names.Length];
			            for (int i = 0; i < names.Length; i++)
			            {
			                // A profile whose file fails the check is rebuilt from its name alone,
			                // so every name in the list keeps an entry.
			                if (BinarySerializer.CheckDeserialize(UserProfileManager.GetSaveDirectory() + System.IO.Path.Combine(UserProfileManager.GetHash(names[i]), "profile.dat")))
			                {
			                    profiles[i] = BinarySerializer.Deserialize(UserProfileManager.GetSaveDirectory() + System.IO.Path.Combine(UserProfileManager.GetHash(names[i]), "profile.dat")) as UserProfile;
			                }
			                else
			                {
			                    profiles[i] = new UserProfile(names[i]);
			                }
			            }
			        }
			        else
			        {
			            // Clear removes the whole save folder, settings.dat included, so the
			            // settings load below finds no file.
			            Clear();
			        }
			    }
			}

			if (File.Exists(UserProfileManager.GetSaveDirectory() + "settings.dat"))
			{
				if (BinarySerializer.CheckDeserialize(UserProfileManager.GetSaveDirectory() + "settings.dat"))
				{
			        // The loaded table replaces the static storage outright; content of another
			        // type makes storage null.
			        UserProfileManager.storage = BinarySerializer.Deserialize(UserProfileManager.GetSaveDirectory() + "settings.dat") as Hashtable;
			    }
			}
		}

		/// <summary>
		/// The combined path ends in a slash, which is why callers append file names with + instead
		/// of Path.Combine. The folder is created on demand, so every load and save path has a
		/// directory.
		/// </summary>
		public static string GetSaveDirectory()
		{
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

			path = System.IO.Path.Combine(path, "PelbeVik/TelraNo/VikingBrothers2/SE/");

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Returns 0 both when the first profile is selected and when none is, or when the array is
		/// empty.
		/// </summary>
		public int GetCurrentProfileIndex()
		{
			for (int i = 0; i < profiles.Length; i++)
			{
				if (profiles[i].selected)
				{
					return i;
				}
			}

			return 0;
		}

		public void RemoveProfile(int idx)
		{
			// The file is deleted first because a non-recursive Directory.Delete fails on a folder
			// that is not empty.
			File.Delete(UserProfileManager.GetSaveDirectory() + System.IO.Path.Combine(UserProfileManager.GetHash(profiles[idx].name), "profile.dat"));
			Directory.Delete(System.IO.Path.Combine(UserProfileManager.GetSaveDirectory(), UserProfileManager.GetHash(profiles[idx].name)));

			List<UserProfile> list = new List<UserProfile>(profiles);
			list.RemoveAt(idx);
			profiles = list.ToArray();

			// Rewriting profiles.dat keeps the removed name from being loaded again.
			Save();
		}

		public void CreateProfile(string name)
		{
			// No duplicate check is made here; ExistsCheck is the separate test for a clashing
			// name.
			UserProfile profile = new UserProfile(name);
			Directory.CreateDirectory(profile.GetDirectory());

			Array.Resize(ref profiles, profiles.Length + 1);
			profiles[profiles.Length - 1] = profile;

			this.Save();
		}

		public void Save()
		{
			// Writes the name list first, then one profile.dat per profile, then the shared
			// settings.
			string[] names = new string[profiles.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = profiles[i].name;
			}

			BinarySerializer.Serialize(UserProfileManager.GetSaveDirectory() + "profiles.dat", names);

			for (int i = 0; i < profiles.Length; i++)
			{
				// Each profile lives at <save folder>/<GetHash(name)>/profile.dat, so two names
				// with the same hash string write to the same file.
				BinarySerializer.Serialize(UserProfileManager.GetSaveDirectory() + System.IO.Path.Combine(UserProfileManager.GetHash(profiles[i].name), "profile.dat"), profiles[i]);	
			}

			BinarySerializer.Serialize(UserProfileManager.GetSaveDirectory() + "settings.dat", UserProfileManager.storage);
		}

		/// <summary>
		/// Fallback order: the selected profile, then the first profile, then a new "test" profile
		/// when forceCreate is set, else null. With an empty array, CreateProfile appends "test" at
		/// index 0, which is returned.
		/// </summary>
		public UserProfile GetCurrentProfile(bool forceCreate = true)
		{
			for (int i = 0; i < profiles.Length; i++)
			{
				if (profiles[i].selected)
				{
					return profiles[i];
				}
			}

			if (profiles.Length > 0)
			{
				return profiles[0];
			}
		
			if (forceCreate)
			{
				Debug.Log("Create test profile!");

				CreateProfile("test");

				return profiles[0];
			}

			return null;
		}

		public static string GetHash(string profileName)
		{
			// Negative hashes lose their sign, so hash -12345 and 12345 both give "12345".
			// int.MinValue negates to itself in unchecked arithmetic and gives "-2147483648".
			int hashCode = profileName.GetHashCode();
			return (hashCode >= 0) ? hashCode.ToString() : (-hashCode).ToString();
		}

		/// <summary>
		/// Unlike the constructor, this reads without CheckDeserialize and leaves the current
		/// profiles untouched when profiles.dat is absent.
		/// </summary>
		public void Reload()
		{
			if (File.Exists(UserProfileManager.GetSaveDirectory() + "profiles.dat"))
			{
				string[] names = BinarySerializer.Deserialize(UserProfileManager.GetSaveDirectory() + "profiles.dat") as string[];

				profiles = new UserProfile[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					profiles[i] = BinarySerializer.Deserialize(UserProfileManager.GetSaveDirectory() + System.IO.Path.Combine(UserProfileManager.GetHash(names[i]), "profile.dat")) as UserProfile;
				}
			}
		}

		public bool ExistsCheck(string name)
		{
			// ch1 and ch2 pair by index, so each Cyrillic letter in ch1 is turned into the Latin
			// letter beside it in ch2. For example, "Рах" lowercases and maps to "pax", which
			// matches a Latin "Pax".
			char[] ch1 = new char[] { 'а', 'с', 'о', 'р', 'х', 'е', 'т', 'у', 'к' };
			char[] ch2 = new char[] { 'a', 'c', 'o', 'p', 'x', 'e', 't', 'y', 'k' };

			for (int i = 0; i < profiles.Length; i++)
			{
				string n1 = profiles[i].name.ToLower();
				string n2 = name.ToLower();

				for (int j = 0; j < ch1.Length; j++)
				{
					n1 = n1.Replace(ch1[j], ch2[j]);
					n2 = n2.Replace(ch1[j], ch2[j]);
				}

				if (n1 == n2)
				{
					return true;
				}
			}

			return false;
		}

		public UserProfile GetProfile(string name)
		{
			for (int i = 0; i < profiles.Length; i++)
			{
				// Only case is ignored here, without the look-alike mapping, so a name that
				// ExistsCheck reports as taken may still return null.
				if (profiles[i].name.ToLower() == name.ToLower())
				{
					return profiles[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Passing a profile that is not in the array deselects all of them. The change is kept in
		/// memory until Save.
		/// </summary>
		public void SelectProfile(UserProfile profile)
		{
			for (int i = 0; i < profiles.Length; i++)
			{
				if (profiles[i] == profile)
				{
					profile.selected = true;
				}
				else
				{
					profiles[i].selected = false;
				}
			}
		}

		public void Clear()
		{
			// Recursively deletes the folder and its settings.dat, but the in-memory storage table
			// is left as it is.
			Directory.Delete(UserProfileManager.GetSaveDirectory(), true);
			profiles = new UserProfile[0];
		}

		public static UserProfileManager GetInstance()
		{
			// The constructor assigns instance itself, so the new object is not stored here.
			if (instance == null)
			{
				new UserProfileManager();
			}

			return instance;
		}

		/// <summary>
		/// A missing key gives 0, false or an empty string. A key holding another boxed type throws
		/// InvalidCastException on unboxing; for example, an int read through GetStorageFloat
		/// throws.
		/// </summary>
		public static float GetStorageFloat(string key)
		{
			if (storage.ContainsKey(key))
			{
				return (float)storage[key];
			}

			return 0;
		}

		public static int GetStorageInt(string key)
		{
			if (storage.ContainsKey(key))
			{
				return (int)storage[key];
			}

			return 0;
		}

		public static bool GetStorageBool(string key)
		{
			if (storage.ContainsKey(key))
			{
				return (bool)storage[key];
			}

			return false;
		}

		public static string GetStorageString(string key)
		{
			if (storage.ContainsKey(key))
			{
				return (string)storage[key];
			}

			return string.Empty;
		}
	}
}
