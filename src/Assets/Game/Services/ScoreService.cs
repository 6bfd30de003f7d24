/*
 * Keeps a per-level history of finished results in the current user profile, along with the best
 * stars, points and time for that level. On each ScoreData event it reloads the stored list and
 * best values for the current level, numbers the new result, appends it and writes the list back.
 * It then recomputes the best values and stores them. Every storage key is built by the static
 * helpers from the level number and then passed through the profile's MODE_PREFIX. The public best
 * properties hold the last loaded or computed values and change only when a result arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Classes;
using Game.Services;
using UnityEngine;
using uFrame.IOC;
using Object = System.Object;
using UniRx;


namespace Assets.Game.Services
{
    public sealed class ScoreService : uFrame.Kernel.SystemServiceMonoBehavior
    {
        private const string kLevelNameBegin = "level_";

        private const string kBestNameStars = "_best_stars";
        private const string kBestNameTime = "_best_time";
        private const string kBestNamePoints = "_best_points";

        /// <summary>
        /// These are set from storage in GetScores and overwritten by SaveBestResult; they stay 0
        /// until the first ScoreData arrives.
        /// </summary>
        public int bestStarsResult { get; private set; }
        public int bestPointsResult { get; private set; }
        public int bestTimeResult { get; private set; }

        [Inject] public LevelSettingsService levelSettingsService;

        /// <summary>
        /// Holds the current level's results in stored order; it is cleared and rebuilt from the
        /// profile on every ScoreData before the new result is added.
        /// </summary>
        private List<ScoreData> scores = new List<ScoreData>();

        public void Awake()
        {
            OnEvent<ScoreData>().Subscribe(x =>
            {
                // Reloading first makes the record number follow the stored count: with 4 stored
                // results the new one gets record 5.
                GetScores();
                x.record = scores.Count + 1;
                x.levelNum = levelSettingsService.currentLevel;
                scores.Add(x);
                UserProfile profile = UserProfileManager.GetInstance().GetCurrentProfile();
                // Without a profile nothing is read or written, so the list holds only the new
                // result and SaveBestResult works on it alone.
                if (profile != null)
                {
                    profile.storage[profile.MODE_PREFIX(GetKey(levelSettingsService.currentLevel))] = scores.ToArray();
                    UserProfileManager.GetInstance().Save();
                }
                // Runs after the add, so scores has at least one item and the [0] lookups in
                // SaveBestResult have an element to read here.
                SaveBestResult();
            });
        }

        private void GetScores()
        {
            scores.Clear();
            UserProfile profile = UserProfileManager.GetInstance().GetCurrentProfile();
            if (profile != null)
            {
                ScoreData[] data = profile.GetStorageObject<ScoreData[]>(profile.MODE_PREFIX(GetKey(levelSettingsService.currentLevel)));
                if ((data != null) && (data.Length > 0)) scores.AddRange(data);
                bestTimeResult = profile.GetStorageObject<int>(profile.MODE_PREFIX(GetKeyBestTimeRecord(levelSettingsService.currentLevel)));
                bestStarsResult = profile.GetStorageObject<int>(profile.MODE_PREFIX(GetKeyBestStarsRecord(levelSettingsService.currentLevel)));
                bestPointsResult = profile.GetStorageObject<int>(profile.MODE_PREFIX(GetKeyBestPointsRecord(levelSettingsService.currentLevel)));
            }
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
        }

        private void SaveBestResult()
        {
            // Each best value is taken from its own field, so stars, time and points may come
            // from different results; the most stars and points, the shortest time.
            bestStarsResult = scores.OrderByDescending(x => x.starsCount).ToArray()[0].starsCount;
            // OrderBy sorts ascending, so the smallest time wins; times 42, 37 and 55 give 37.
            bestTimeResult = scores.OrderBy(x => x.time).ToArray()[0].time;
            bestPointsResult = scores.OrderByDescending(x => x.pointsCount).ToArray()[0].pointsCount;
            UserProfile profile = UserProfileManager.GetInstance().GetCurrentProfile();
            if (profile != null)
            {
                profile.storage[profile.MODE_PREFIX(GetKeyBestPointsRecord(levelSettingsService.currentLevel))] = bestPointsResult;
                profile.storage[profile.MODE_PREFIX(GetKeyBestStarsRecord(levelSettingsService.currentLevel))] = bestStarsResult;
                profile.storage[profile.MODE_PREFIX(GetKeyBestTimeRecord(levelSettingsService.currentLevel))] = bestTimeResult;
            }
            // Save is called even when there is no profile, unlike the guarded save in Awake.
            UserProfileManager.GetInstance().Save();
        }

        /// <summary>
        /// For level 3 this gives "level_3"; the other helpers append a suffix, e.g.
        /// "level_3_best_time".
        /// </summary>
        public static string GetKey(int levelNum)
        {
            return string.Format("{0}{1}", kLevelNameBegin, levelNum);
        }

        public static string GetKeyBestTimeRecord(int levelNum)
        {
            return string.Format("{0}{1}{2}", kLevelNameBegin, levelNum, kBestNameTime);
        }

        public static string GetKeyBestPointsRecord(int levelNum)
        {
            return string.Format("{0}{1}{2}", kLevelNameBegin, levelNum, kBestNamePoints);
        }

        public static string GetKeyBestStarsRecord(int levelNum)
        {
            return string.Format("{0}{1}{2}", kLevelNameBegin, levelNum, kBestNameStars);
        }
    }
}
