/*
 * Runs a level's flow around scene events. For each game scene it takes the game mode, shows the
 * briefing and then the start panel, and stores the level number in the profile. It shows the lose
 * panel on LevelGameLose and runs the win sequence on LevelGameWin. It also runs coroutines for
 * PlayMaker actions, such as a roof fade, so they keep going after the action finishes.
 */
namespace Game.Services
{
    using Game.Components;
    using Game.Services;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using uFrame.IOC;
    using uFrame.Kernel;
    using UniRx;
    using UnityEngine;
    using Game.Classes;
    using Game.Utils;

    public class LevelRuleController : SystemServiceMonoBehavior
    {
        public UIBriefingPanel uiBriefingPanel;

        public UIStartPanel uiStartPanel;
        
        public UIWinPanel   uiWinPanel;

        public UILosePanel  uiLosePanel;

        [Inject]
        public InputService inputService;

        /// <summary>
        /// CHALLENGE is used until a profile or a game scene supplies a mode.
        /// </summary>
        private Game.Classes.eGameMode gameMode = Game.Classes.eGameMode.CHALLENGE;

        public override void Setup()
        {
            base.Setup();

            if (!OptionsManager.isLoaded)
            {
                OptionsManager.LoadOptions();
            }

            // Read here and again for each game scene (below), so a mode chosen after Setup is seen.
            if (Game.Classes.UserProfileManager.GetInstance().GetCurrentProfile(false) != null)
                gameMode = Game.Classes.UserProfileManager.GetInstance().GetCurrentProfile(true).GetGameMode();

            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Instantiated && x.SceneRoot is GameScene).Subscribe(x => gameMode = (x.SceneRoot as GameScene).Settings.gameMode);
            // The win panel belongs to the level it was won in.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded && x.SceneRoot is GameScene).Subscribe(x => uiWinPanel.gameObject.SetActive(false));

            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Loaded && x.SceneRoot is GameScene).Subscribe(x =>
            {
                // The briefing is shown only once the kernel is loaded, but the level number is
                // stored and saved either way.
                if (uFrameKernel.IsKernelLoaded)
                {
                    ShowBriefing(delegate
                    {
                        ShowStartPanel();
                    },(x.SceneRoot as GameScene).Settings.levelNumber);
                }

                var profile = UserProfileManager.GetInstance().GetCurrentProfile(true);
                profile.storage[profile.MODE_PREFIX("latest_level")] = (x.SceneRoot as GameScene).Settings.levelNumber;
                UserProfileManager.GetInstance().Save();
            });

            OnEvent<LevelGameLose>().Subscribe(e =>
            {
                uiLosePanel.Show();
            });

            OnEvent<LevelGameWin>().Subscribe(e =>
            {
                StartCoroutine(WinCoroutine());
            });
        }

        public Game.Classes.eGameMode GetGameMode()
        {
            return this.gameMode;
        }

        [WBCommand("win", "Win level", false)]
        public static void Win(object[] args)
        {
            // Debug command: publishes LevelGameWin through the kernel, so it takes the same path
            // as a real win.
            uFrameKernel.Instance.Publish(new LevelGameWin());
        }

        internal void RemoveRoof(GameObject go, SpriteRenderer renderer, float waitTimeout, float timeout)
        {
            // The coroutine runs on this service, so it keeps going after the calling action
            // finishes.
            StartCoroutine(this._RemoveRoof(go, renderer, waitTimeout, timeout));
        }

        private IEnumerator _RemoveRoof(GameObject go, SpriteRenderer renderer, float waitTimeout, float timeout)
        {
            var maxTimeout = timeout;
            // Waits waitTimeout seconds of scaled time, then moves _CutOff from 1 to 0 over
            // timeout seconds; for example, timeout 2 gives 0.75 after 0.5 s. A timeout of zero or
            // less skips the fade and just deactivates the object.
            while (waitTimeout > 0f)
            {
                waitTimeout -= Time.deltaTime;
                yield return null;
            }

            while (timeout > 0f)
            {
                timeout -= Time.deltaTime;
                var progress = Mathf.Clamp01(timeout / maxTimeout);
                // Using renderer.material gives this renderer its own material instance, so other
                // objects that share the material are not affected.
                renderer.material.SetFloat("_CutOff", progress);
                yield return null;
            }

            go.SetActive(false);
        }

        public IEnumerator WinCoroutine()
        {
            yield return new UnityEngine.WaitForSeconds(1);

            // Checks every half second while the "dialogue" input frame is current, so the win
            // panel waits until that dialogue is closed.
            while (inputService.GetCurrentFrame() == "dialogue")
            {
                yield return new UnityEngine.WaitForSeconds(0.5f);
            }

            if (GameObject.Find("fx-fireworks-win") != null)
            {
                GameObject.Find("fx-fireworks-win").GetComponent<ParticleSystem>().Play();
            }

            // With a frame pushed, GetInputDown without a frame returns false and LevelTimeService
            // stops both clocks. This frame is not popped here; InputService drops it when the scene
            // unloads.
            inputService.Push("pre-win");
            yield return new WaitForSeconds(1);

            // These values are read after the one-second pause that follows pushing "pre-win".
            var starsCount = uFrameKernel.Container.Resolve<LevelTimeService>().GetStarsCount();
            var time = uFrameKernel.Container.Resolve<LevelTimeService>().GetLevelTime();
            var points = uFrameKernel.Container.Resolve<LevelTimeService>().GetAllPoints();
            uiWinPanel.ShowAdvanced( starsCount, time, points );
        }

        public void ShowBriefing(System.Action closeCallback, int level)
        {
            // The header and description use the translation keys level_<n>.header and
            // level_<n>.description (level_3.header for level 3), followed by the goal texts from
            // GoalService.
            this.uiBriefingPanel.ShowWithCallback(closeCallback, TR._("level_" + level.ToString() + ".header"), TR._("level_" + level.ToString() + ".description"), uFrameKernel.Container.Resolve<GoalService>().GetStringGoals());
        }

        public void ShowStartPanel()
        {
            this.uiStartPanel.Show();
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
        }

        public void Update()
        {
        }
    }
}
