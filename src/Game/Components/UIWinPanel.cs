/*
 * Presents the level-complete panel and records the win. ShowAdvanced publishes achievement and
 * score events, unlocks the next level in the current profile, saves, and writes the time text. It
 * then shows the panel and starts two coroutines: one fades in a black overlay, and the other
 * reveals the stars and counts up time, resource and total points. Show pushes the "ui-win-panel"
 * input context and Hide pops it. ExitMap and Restart load scenes through PreloaderService.
 */
using Game.Classes;
using Game.Services;
using Game.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Components;

namespace Game.Components
{
    public class UIWinPanel : BaseWindow
    {
        public Text currentTimeText;
        public Text bestTimeText;
        public Text bestResourcesText;
        public Text allPointsText;
        public Image[] stars;

        private InputService inputService;

        public override void Awake()
        {
            base.Awake();

            // Stars start hidden; WinPanelShow turns on the first starCount of them.
            for(int i = 0; i < stars.Length; i++)
            {
                stars[i].gameObject.SetActive(false);
            }
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();

            inputService = uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
            this.gameObject.SetActive(false);
        }

        public override void Show()
        {
            this.gameObject.SetActive(true);
            this.group.alpha = 0f;
            // Fades the panel's CanvasGroup in over 0.2 s. interactable and blocksRaycasts are set
            // at once, before the fade ends.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", 0.2f));
            this.group.interactable = true;
            this.group.blocksRaycasts = true;

            inputService.Push("ui-win-panel");
        }

        public string FormatTime(int time)
        {
            // Splits seconds into zero-padded minutes and seconds, so 125 gives "02:05". Minutes
            // are not capped, so 6000 gives "100:00".
            int minutes = time / 60;
            string min = minutes.ToString();
            string sec = (time % 60).ToString();
            while (min.Length < 2)
                min = "0" + min;
            while (sec.Length < 2)
                sec = "0" + sec;
            return string.Format("{0}:{1}", min, sec);
        }

        public void ShowAdvanced(int starCount, int time, int points)
        {
            if (!uFrame.Kernel.uFrameKernel.Container.Resolve<SpellService>().isSpellUsed)
            {
                Publish(new Services.AchievementCounterEvent()
                {
                    ev = "LEVEL_COMPLETE_NO_SPELL",
                    count = 1
                });
            }

            // The level achievement key uses the current level number, so level 7 gives
            // LEVEL_7_COMPLETE. Three stars also counts gold and one star counts bronze, while two
            // stars counts neither.
            int currentLevel = uFrame.Kernel.uFrameKernel.Container.Resolve<LevelSettingsService>().currentLevel;

            Publish(new Services.AchievementCounterEvent()
            {
                ev = String.Format("LEVEL_{0}_COMPLETE", currentLevel),
                count = 1
            });

            if (starCount == 3)
            {
                Publish(new Services.AchievementCounterEvent()
                {
                    ev = "LEVEL_GOLD_COMPLETE",
                    count = 1
                });
            }

            if (starCount == 1)
            {
                Publish(new Services.AchievementCounterEvent()
                {
                    ev = "LEVEL_BRONZE_COMPLETE",
                    count = 1
                });
            }

            // The points argument goes only into ScoreData; the counters shown on the panel come
            // from LevelTimeService.
            Publish(new Assets.Game.Services.ScoreData()
            {
                starsCount = starCount,
                time = time,
                pointsCount = points
            });

            UserProfile currentProfile = UserProfileManager.GetInstance().GetCurrentProfile(true);
            // Unlocks the next level by storing true under the key for currentLevel + 1, with the
            // profile's mode prefix, before saving.
            currentProfile.storage[currentProfile.MODE_PREFIX(UILevelMapButton.GetLevelKey(uFrame.Kernel.uFrameKernel.Container.Resolve<LevelSettingsService>().currentLevel + 1))] = true;
            UserProfileManager.GetInstance().Save();
            string formatTime = FormatTime(time);
            // The "time" placeholder in the translated template is replaced with the formatted
            // time.
            this.currentTimeText.text = Template._(TR._("ui.winpanel.currenttimetext"), new Dictionary<string, string>()
            {
                { "time", formatTime },
            });
            Show();
            StartCoroutine(WinPanelShow(starCount, uFrame.Kernel.uFrameKernel.Container.Resolve<LevelTimeService>().GetTimePoints(), uFrame.Kernel.uFrameKernel.Container.Resolve<LevelTimeService>().GetResourcesPoints()));
            StartCoroutine(_BlackFade());
        }

        IEnumerator _BlackFade()
        {
            CanvasGroup blackPanel = transform.FindChild("black-panel").GetComponent<CanvasGroup>();
            blackPanel.alpha = 0f;
            while (blackPanel.alpha < 1f)
            {
                // Alpha rises by 0.5 per second, so the overlay reaches 1 after about 2 seconds
                // and the coroutine ends.
                blackPanel.alpha += Time.deltaTime * .5f;
                yield return null;
            }

        }

        IEnumerator WinPanelShow(int starCount, int timePoints, int resourcePoints)
        {
            int pointsPerFrame = 10;

            // Stars and counts left from an earlier win in this run (Restart) are cleared first; a
            // count whose target is 0 then reads 0.
            for (int i = 0; i < stars.Length; i++)
                stars[i].gameObject.SetActive(false);
            this.bestTimeText.text = this.bestResourcesText.text = this.allPointsText.text = "0";

            // starCount must not exceed stars.Length. Each star appears 0.3 s after the previous
            // one.
            for (int i = 0; i < starCount; i++)
            {
                stars[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
            }

            int timePointsLocal = 0;
            // Counts up by 10 per frame and clamps to the target, so a target of 25 shows 10, 20
            // and 25 and then stops. The clamp makes the counter land exactly on the target, which
            // is what ends the loop.
            while (timePointsLocal != timePoints)
            {
                timePointsLocal += pointsPerFrame;
                timePointsLocal = Mathf.Clamp(timePointsLocal, 0, timePoints);
                this.bestTimeText.text = timePointsLocal.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(1f);

            int resourcePointsLocal = 0;
            while (resourcePointsLocal != resourcePoints)
            {
                resourcePointsLocal += pointsPerFrame;
                resourcePointsLocal = Mathf.Clamp(resourcePointsLocal, 0, resourcePoints);
                this.bestResourcesText.text = resourcePointsLocal.ToString();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(1f);

            int allPointsLocal = 0;
            // The total counts up to timePoints + resourcePoints at the same rate.
            while (allPointsLocal != resourcePoints + timePoints)
            {
                allPointsLocal += pointsPerFrame;
                allPointsLocal = Mathf.Clamp(allPointsLocal, 0, resourcePoints + timePoints);
                this.allPointsText.text = allPointsLocal.ToString();
                yield return new WaitForEndOfFrame();
            }

        }

        public override void Hide()
        {
            base.Hide();
            inputService.Pop();
        }

        public void ExitMap()
        {
            if (PreloaderService.instance != null)
                if (uFrame.Kernel.uFrameKernel.Container.Resolve<LevelSettingsService>().currentLevel == 49) PreloaderService.instance.LoadScene("comics4");
                else PreloaderService.instance.LoadScene("map");
        }

        public void Restart()
        {
            if (PreloaderService.instance != null)
                PreloaderService.instance.LoadScene(String.Format("level{0}", uFrame.Kernel.uFrameKernel.Container.Resolve<LevelSettingsService>().currentLevel));
        }

        public void Update()
        {
        }
    }
}
