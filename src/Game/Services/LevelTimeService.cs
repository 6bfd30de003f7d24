/*
 * Runs a level's countdown clock and a repeating day clock, and turns the time left into medals,
 * stars and points. Setup finds the level-time panel and its medal icons; Run, on each game scene
 * Loaded, reads the time and medal thresholds from LevelSettingsService and resets the bar and
 * icons. Update counts down while the level runs, no input frame is pushed and no freeze spell is
 * active, dimming each medal icon as its threshold is passed and publishing LevelGameLose when
 * time runs out. PushLevelTimeCmd adds seconds back.
 */
namespace Game.Services
{
    using Game;
    using Game.Classes;
    using Game.Services;
    using System;
    using System.Linq;

    using uFrame.Kernel;
    using uFrame.IOC;

    using UniRx;

    using UnityEngine;
    using UnityEngine.UI;

    public class PushLevelTimeCmd
    {
        /// <summary>
        /// Seconds added to the remaining time; PushTime does not clamp, so a negative value takes
        /// time away.
        /// </summary>
        public float time;
    }

    /// <summary>
    /// Published each time the day timer's Tick reports true while the level clock runs.
    /// </summary>
    public class DayLeftEvent
    {    
    }

    [WBClassAlias("lts")]
    public class LevelTimeService : SystemServiceMonoBehavior
    {
        public enum eState : int
        {
            NON_INITIALIZED,
            INITIALIZED,
            RUNNING,
            FINISHED,
        }

        /// <summary>
        /// Update counts down only in RUNNING, which Run sets; an unloaded game scene sets FINISHED
        /// and stops the count.
        /// </summary>
        private eState state = eState.INITIALIZED;

        [Inject]
        public InputService inputService;

        [Inject]
        public LevelSettingsService settingsService;

        [Inject]
        public SpellService         spellService;

        [Inject]
        public LevelRuleController levelRuleController;

        private Transform panelTransform;

        private Image progress;
        private Transform bronzeMedal;
        private Transform silverMedal;
        private Transform goldMedal;
        private Image freezeImage;

        /// <summary>
        /// Thresholds are in seconds of remaining time: a medal is kept while timeoutCurrent stays
        /// above its threshold.
        /// </summary>
        private float timeoutMax;
        private float timeoutGold;
        private float timeoutSilver;
        private float timeoutBronze;
        /// <summary>
        /// Remaining seconds; starts at timeoutMax and keeps falling below zero once time has run
        /// out.
        /// </summary>
        private float timeoutCurrent;
        
        /// <summary>
        /// Ticked with frame time in Update and sped up by the fast resources spell; its period
        /// comes from balance.daytime, 10 s by default.
        /// </summary>
        public Timer dayTimer = null;


        public override void Setup()
        {
            base.Setup();
            dayTimer = new Timer(ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("balance.daytime", 10f), -1);
            // The panel must already exist in the scene when the kernel sets up this service, or
            // Setup throws.
            panelTransform = GameObject.Find("level-time-panel").transform;
            freezeImage = panelTransform.FindChild("freeze").GetComponent<Image>();

            InitializeUserInterface();

            OnEvent<SceneLoaderEvent>().Where(evt => evt.State == SceneState.Loaded && evt.SceneRoot is GameScene).Subscribe(evt =>
            {
                Run();
            });

            OnEvent<SceneLoaderEvent>().Where(evt => evt.State == SceneState.Unloaded && evt.SceneRoot is GameScene).Subscribe(evt =>
            {
                state = eState.FINISHED;
            });

            OnEvent<PushLevelTimeCmd>().Subscribe(x =>
            {
                PushTime(x.time);
            });

            OnEvent<OnSpellStartedEvent>().Subscribe(x =>
            {
                if (x.spellType == eSpellType.FREEZE_TIME)
                {
                    FreezeTime();
                }
            });

            OnEvent<OnSpellStoppedEvent>().Subscribe(x =>
            {
                if (x.spellType == eSpellType.FREEZE_TIME)
                {
                    UnfreezeTime();
                }
            });
        }

        /// <summary>
        /// Only plays the panel's freeze effect; the clock itself stops because Update checks the
        /// freeze spell.
        /// </summary>
        public void FreezeTime()
        {
            freezeImage.transform.FindChild("appear_particles").GetComponent<ParticleSystem>().Play(true);
            freezeImage.GetComponent<Animator>().SetBool("isWorking", true);            
        }

        public void UnfreezeTime()
        {
            freezeImage.GetComponent<Animator>().SetBool("isWorking", false);
            freezeImage.transform.FindChild("disappear_particles").GetComponent<ParticleSystem>().Play(true);
        }

        public void PushTime(float time)
        {
            timeoutCurrent += time;

            // Icons only turn on here; the fill bar is refreshed by the next frame that Update
            // counts.
            if (timeoutCurrent > this.timeoutGold)
            {
                goldMedal.GetChild(1).GetComponent<Image>().enabled = true;
            }

            if (timeoutCurrent > timeoutSilver)
            {
                silverMedal.GetChild(1).GetComponent<Image>().enabled = true;
            }

            if (timeoutCurrent > timeoutBronze)
            {
                bronzeMedal.GetChild(1).GetComponent<Image>().enabled = true;
            }
        }

        public void InitializeUserInterface()
        {
            progress = panelTransform.FindChild("fill").GetComponent<Image>();
            bronzeMedal = panelTransform.FindChild("bronze");
            silverMedal = panelTransform.FindChild("silver");
            goldMedal = panelTransform.FindChild("gold");
            state = eState.INITIALIZED;
        }

        public void Run()
        {
            // Thresholds are the allowed seconds taken from the total: with time 100 and goldtime
            // 30, timeoutGold is 70, so gold holds while more than 70 s remain, that is for the
            // first 30 s. Bronze holds until the clock reaches zero.
            timeoutMax = settingsService.levelConfig.GetFloat("time", 100f);
            timeoutGold = timeoutMax - settingsService.levelConfig.GetFloat("goldtime", 90f);
            timeoutSilver = timeoutMax - settingsService.levelConfig.GetFloat("silvertime", 90f);
            timeoutBronze = 0;
            timeoutCurrent = timeoutMax;
            state = eState.RUNNING;

            var anchoredPosition = progress.rectTransform.anchoredPosition;
            var sizeDelta = progress.rectTransform.sizeDelta;

            // Each medal sits down the bar at the share of time already spent at its threshold:
            // gold at 70 of 100 gives 0.3, which on a bar 200 high puts the icon 60 below the
            // bar's anchored position.
            AlignMedal(goldMedal.GetComponent<RectTransform>(), anchoredPosition, sizeDelta, 1f - timeoutGold / timeoutMax);
            AlignMedal(silverMedal.GetComponent<RectTransform>(), anchoredPosition, sizeDelta, 1f - timeoutSilver / timeoutMax);

            // The full time starts above every threshold, so all icons start lit (bronze too, after
            // a level that ran out of time).
            silverMedal.GetChild(1).GetComponent<Image>().enabled = true;
            goldMedal.GetChild(1).GetComponent<Image>().enabled = true;
            bronzeMedal.GetChild(1).GetComponent<Image>().enabled = true;
            progress.fillAmount = 1f;

            // An untimed level or relax mode hides the panel, any other level shows it again;
            // GetStarsCount gives 3 stars in both hidden cases.
            panelTransform.gameObject.SetActive(true);
            if (timeoutMax == 0f || levelRuleController.GetGameMode() == eGameMode.RELAX )
            {
                panelTransform.gameObject.SetActive(false);
            }
        }

        private void AlignMedal(RectTransform medal, Vector2 anchoredPosition, Vector2 sizeDelta, float progress)
        {
            var position = medal.anchoredPosition;
            // Only y moves; x keeps the medal's own value.
            position.y = anchoredPosition.y - sizeDelta.y * progress;
            medal.anchoredPosition = position;
        }

        public int GetStarsCount()
        {
            if (levelRuleController.GetGameMode() == eGameMode.RELAX)
            {
                return 3;
            }

            if (timeoutMax == 0f )
            {
                return 3;
            }

            // Checks run from best to worst, so the first threshold exceeded sets the count: with
            // thresholds 70 and 10, 45 s left gives 2 stars, 5 s gives 1 and exactly 0 gives 0.
            if (timeoutCurrent > timeoutGold)
            {
                return 3;
            }

            if (timeoutCurrent > timeoutSilver)
            {
                return 2;
            }

            if (timeoutCurrent > timeoutBronze)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Whole seconds spent, truncated: time 100 with 62.4 s left gives 37; it keeps growing
        /// past timeoutMax after time runs out.
        /// </summary>
        public int GetLevelTime()
        {
            return (int)(timeoutMax - timeoutCurrent);
        }

        /// <summary>
        /// Total = sum of resources × resource multiplier + remaining seconds × time multiplier, the
        /// sum the win panel counts up. Resources 3 and 4 with multiplier 5, plus 37.6 s left × 5,
        /// give 35 + 185 = 220. The clamp stops an overrun countdown (relax mode, after a loss)
        /// from subtracting.
        /// </summary>
        public int GetAllPoints()
        {
            var timeMultiplier = ConfigDatabase.instance.GetSection("globalsettings", "global").GetInt("points.time.multiplier", 5);
            var resourceMultiplier = ConfigDatabase.instance.GetSection("globalsettings", "global").GetInt("points.resource.multiplier", 5);

            var resourcesPoints = 0;

            foreach (var item in uFrameKernel.Container.Resolve<ResourceManager>().GetResources())
            {
                resourcesPoints += item.Value * resourceMultiplier;
            }

            resourcesPoints += (int)Mathf.Clamp(timeoutCurrent, 0f, int.MaxValue) * timeMultiplier;

            return resourcesPoints;
        }

        /// <summary>
        /// The same resource sum as in GetAllPoints, which equals this plus GetTimePoints.
        /// </summary>
        public int GetResourcesPoints()
        {
            var resourceMultiplier = ConfigDatabase.instance.GetSection("globalsettings", "global").GetInt("points.resource.multiplier", 5);
            var resourcesPoints = 0;            

            foreach (var item in uFrameKernel.Container.Resolve<ResourceManager>().GetResources())
            {
                resourcesPoints += item.Value * resourceMultiplier;
            }

            return resourcesPoints;
        }

        /// <summary>
        /// Remaining seconds × time multiplier, counted the same way in GetAllPoints.
        /// </summary>
        public int GetTimePoints()
        {
            var timeMultiplier = ConfigDatabase.instance.GetSection("globalsettings", "global").GetInt("points.time.multiplier", 5);
            return (int)Mathf.Clamp(timeoutCurrent, 0f, int.MaxValue) * timeMultiplier;
        }
        
        public void Update()
        {
            // A running freeze spell stops both clocks and the medal checks.
            if (spellService.IsSpellRunning(eSpellType.FREEZE_TIME))
            {
                return;
            }

            // Both clocks count only while a level runs: from Run until its scene unloads.
            if (uFrameKernel.IsKernelLoaded && state == eState.RUNNING)
            {
                // Any pushed input frame, such as an open panel, pauses both clocks.
                if (inputService.GetCurrentFrame() == null)
                {
                    var fastResourcesMultiplier = ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell.fast_resources_output.multiplier", 1f);
                    // The speed-up applies to the day timer only; the level countdown below always
                    // uses plain frame time.
                    var deltaTime = (spellService.IsSpellRunning(eSpellType.FAST_RESOURCES_OUTPUT) ? (Time.deltaTime * fastResourcesMultiplier) : Time.deltaTime);
                    if (dayTimer.Tick(deltaTime))
                    {
                        Publish(new DayLeftEvent());
                    }

                    if (levelRuleController.GetGameMode() == eGameMode.RELAX)
                    {
                        // Relax mode counts down without medals, bar or loss, and may go negative.
                        timeoutCurrent -= Time.deltaTime;
                        return;
                    }

                    if (timeoutCurrent > 0)
                    {
                        var oldTimeoutCurrent = timeoutCurrent;
                        timeoutCurrent -= Time.deltaTime;
                        // Each icon dims only on the frame the clock crosses its threshold, so an
                        // icon relit by PushTime stays lit until the next crossing.
                        if (oldTimeoutCurrent >= timeoutGold && timeoutCurrent < timeoutGold)
                        {
                            goldMedal.GetChild(1).GetComponent<Image>().enabled = false;
                        }

                        if (oldTimeoutCurrent >= timeoutSilver && timeoutCurrent < timeoutSilver)
                        {
                            silverMedal.GetChild(1).GetComponent<Image>().enabled = false;
                        }

                        if (oldTimeoutCurrent >= timeoutBronze && timeoutCurrent < timeoutBronze)
                        {
                            bronzeMedal.GetChild(1).GetComponent<Image>().enabled = false;
                        }

                        progress.fillAmount = Mathf.Clamp01(timeoutCurrent / timeoutMax);
                        // LevelGameLose goes out on the frame the clock crosses to zero or below;
                        // later frames take the else branch.
                        if (oldTimeoutCurrent > 0 && timeoutCurrent <= 0)
                        {
                            Publish(new LevelGameLose());
                        }
                    }
                    else
                    {
                        // Past zero the clock keeps running without touching the icons or bar,
                        // which GetLevelTime and the points clamp account for.
                        timeoutCurrent -= Time.deltaTime;
                    }
                }
            }
        }
    }
}
