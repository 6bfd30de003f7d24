/*
 * Shows the achievements window. Awake reads each section of the "achievements" config table into
 * an entry with its event, target count and icon, registers the static instance and hides the
 * window. Show reads each entry's progress from the current profile's counter for its event and
 * puts completed entries first. It then writes the icon, translated name and a grey or white tint
 * into the existing child rows, in order.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using uFrame.Kernel;

using Game.Services;
using Game.Classes;

namespace Game.Components
{
    public class UIAchievementsWindow : BaseWindow
    {
        public static UIAchievementsWindow instance;
        public List<AchievementCounterService.sAchievement> achievements = new List<AchievementCounterService.sAchievement>();
        public Transform contentTransform;

        public override void Awake()
        {
            base.Awake();

            instance = this;
            gameObject.SetActive(false);

            // Get Achievements table
            if (ConfigDatabase.instance == null)
            {
                // Loads the config database if it is not loaded yet; the table lookup below reads
                // ConfigDatabase.instance.
                ConfigDatabase.GetProjectInstance();
            }
            var achievementsTable = ConfigDatabase.instance.GetTable("achievements");

            // Load achievements info from table
            foreach (var name in achievementsTable.GetSectionNames())
            {
                AchievementCounterService.sAchievement newAchievement = new AchievementCounterService.sAchievement();
                newAchievement.name = name;
                newAchievement.ev = achievementsTable.GetString(name, "event");
                newAchievement.maxCount = achievementsTable.GetInt(name, "count");
                newAchievement.icon = achievementsTable.GetString(name, "icon");

                // Progress starts at zero and is only filled in from the profile when the window
                // is shown.
                newAchievement.currentCount = 0;
                achievements.Add(newAchievement);
            }
        }

        public override void Show()
        {
            var currentProfile = UserProfileManager.GetInstance().GetCurrentProfile(true);

            // Get current values from profile
            foreach (var achievement in achievements)
            {
                achievement.currentCount = currentProfile.GetCounter(achievement.ev);
            }

            // Sort completed achievements at the top
            achievements = achievements.OrderBy(x => ((x.currentCount < x.maxCount) ? 1 : 0)).ToList();

            // Update UI
            for (int i = 0; i < contentTransform.childCount && i < achievements.Count; i++)
            {
                // The list was just stable-sorted with completed entries first, keeping table
                // order within each group; e.g. 3/5, 5/5, 2/2 becomes 5/5, 2/2, 3/5. Rows are
                // filled only up to the smaller of the child count and the entry count, so extra
                // children keep their previous content.
                var childTransform = contentTransform.GetChild(i);

                // An entry counts as complete once its counter reaches or passes maxCount, so a
                // maxCount of 0 is complete at once.
                bool isComplete = achievements[i].currentCount >= achievements[i].maxCount;

                // Image
                var image = childTransform.GetChild(0).GetComponent<Image>();
                // Expects a Sprite under a Resources folder at Icons/Achievements/<icon>; if none
                // is found, the image gets a null sprite.
                image.sprite = Resources.Load(string.Format("Icons/Achievements/{0}", achievements[i].icon), typeof(Sprite)) as Sprite;

                // Name
                var text = childTransform.GetChild(1).GetComponent<Text>();

                var bg = childTransform.GetComponent<Image>();
                bg.color = !isComplete ? Color.gray : Color.white;
                image.color = !isComplete ? Color.gray : Color.white;

                text.text = TR._(achievements[i].name);
            }
            
            base.Show();
        }
    }
}
