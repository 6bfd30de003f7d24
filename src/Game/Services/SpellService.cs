/*
 * Manages up to three spell slots for a level and the points that pay for them. Points is clamped
 * to 0–100 and every change is published. Points grow on a configured time step in Update and
 * through PushPointsEvent, and starting a spell subtracts the cost of its slot. When a game scene
 * loads, the level's "baffs" string fills currentSpells and configures the UI slots. Each frame,
 * Update marks slots ready or not ready, expires running spells, and maps keys 1–3 to
 * StartSpellCmd; that command starts a spell only if its indexed slot is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Component = UnityEngine.Component;
using Game.Components;
using Game.Classes;
using Game.Interfaces;
using UnityEngine;
using uFrame.IOC;
using uFrame.Kernel;
using UniRx;

namespace Game.Services
{
    
    public class OnSpellStartedEvent
    {
        public eSpellType spellType;
    }

    public class OnSpellStoppedEvent
    {
        public eSpellType spellType;
    }

    public class StartSpellCmd
    {
        public eSpellType spellType;
        public int index;
    }

    public class SpellPointsChanged
    {
        public float points;
    }

    public class PushPointsEvent
    {
        public float points;
    }
    
    [WBClassAlias("ss")]
    public class SpellService : uFrame.Kernel.SystemServiceMonoBehavior
    {
        /// <summary>
        /// Starts as true, is set to false on level init when the spell bar is not hidden, and is
        /// set to true by StartSpell.
        /// </summary>
        public bool isSpellUsed = true;

        [Inject]
        public InputService inputService;

        [Inject]
        public LevelSettingsService settingsService;

        /// <summary>
        /// Spells in effect, with their remaining and starting timeouts; there is one entry per
        /// type, since StartSpell skips a type that is already running.
        /// </summary>
        public List<sSpellData> runningSpells = new List<sSpellData>();

        /// <summary>
        /// Grows by one per second of Update time past its early return and is capped at 100.
        /// </summary>
        public float powerValue;

        private float _points;
        
        /// <summary>
        /// Indexed like UI slots 0–2; points holds each slot's cost and isReady records whether
        /// Points covered that cost at the last check.
        /// </summary>
        private List<sSpellData> currentSpells = new List<sSpellData>();

        public float Points
        {
            get { return _points; }
            set
            {
                // Clamping discards overflow: 95 plus 10 gives 100, and spending more than is held
                // leaves 0. The change event is published even when the value does not change.
                _points = Mathf.Clamp(value, 0, 100.0f);
                Publish(new SpellPointsChanged { points = _points });
            }
        }

        private float timer;

        public void Full()
        {
            Points = 100;
        }

        /// <summary>
        /// Serves both as a slot (spellType, points cost, isReady) and as a running spell, whose
        /// timeout counts down from startTimeout.
        /// </summary>
        public class sSpellData
        {
            public eSpellType spellType;
            public float timeout;
            public float startTimeout;
            public bool isReady;
            public float points;
        }

        public override void Setup()
        {
            base.Setup();
            OnEvent<StartSpellCmd>().Subscribe(x =>
            {
                // The index guard rejects commands for slots the level did not configure; the
                // spell started is the one named in the command, not the one in the slot.
                if (currentSpells.Count > x.index && currentSpells[x.index].isReady)
                    StartSpell(x.spellType);
            });
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Loaded && x.SceneRoot is GameScene).Subscribe(x => InitLevelBaffs());
            OnEvent<PushPointsEvent>().Subscribe(x =>
            {
                Points += x.points;
            });
            
            // Set directly, bypassing the property, so no SpellPointsChanged event is published
            // during setup.
            _points = 0;
            timer = 0;
        }

        private void InitLevelBaffs()
        {
            // The level's spells replace those of the level before.
            currentSpells.Clear();
            string levelConfigBaffs = settingsService.levelConfig.GetString("baffs", string.Empty);
            // For example, "run_fast:30,none" yields slot 0 as RUN_FAST costing 30 and slot 1
            // disabled; empty entries are dropped.
            string[] baffs = levelConfigBaffs.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);

            // With no baffs value, all three slots are disabled and the split array is empty, so
            // the loop below adds nothing.
            if (string.IsNullOrEmpty(levelConfigBaffs))
            {
                for (int i = 0; i < 3; i++)
                {
                    Publish(new UISpellSloDisableEvent {index = i, isActive = false});
                }
            }

            for (int itemIndex = 0; itemIndex < baffs.Length; itemIndex++)
            {
                // Entries past the third are ignored.
                if (itemIndex < 3)
                {
                    // "none" disables the slot and holds a spell that is never ready, so each spell
                    // keeps the index of its UI slot in currentSpells.
                    if (baffs[itemIndex].Equals("none"))
                    {
                        currentSpells.Add(new sSpellData() { points = float.MaxValue });
                        Publish(new UISpellSloDisableEvent {index = itemIndex, isActive = false});
                        continue;
                    }
                    
                    string[] spell = baffs[itemIndex].Split(new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
                    float cost = 0;
                    // The number after ':' is the points cost; if it is missing or fails to parse,
                    // the cost is 0 and the spell becomes ready at once.
                    Single.TryParse(spell.Length > 1 ? spell[1] : null, out cost);
                    // Enum.Parse throws for a name that is not an eSpellType member after
                    // upper-casing.
                    currentSpells.Add(new sSpellData()
                    {
                        spellType = (eSpellType)Enum.Parse(typeof(eSpellType), spell[0].ToUpper()),
                        isReady = false,
                        points = cost,
                    });
                    
                    Publish(new UISpellSloDisableEvent { index = itemIndex, isActive = true });
                    // Reads back the entry just added at itemIndex, which lines up only because
                    // each earlier slot added exactly one entry.
                    Publish(new UISpellSlotPositionChange() { index = itemIndex, points = currentSpells[itemIndex].points, type = currentSpells[itemIndex].spellType });
                }
            }
            
            // When the bar is hidden, isSpellUsed keeps its previous value; when the bar is shown,
            // it is cleared until the player starts a spell.
            bool hidespellbar = settingsService.levelConfig.GetBool("hidespellbar", false);
            if (hidespellbar == false)
            {
                isSpellUsed = false;
            }
            Publish(new UISpellPanelHideEvent(){ hide = hidespellbar});
        }

        /// <summary>
        /// Does nothing while a spell of the same type is running, and does not check readiness
        /// itself; the command handler and TryUseAnySpell do that. Otherwise it counts
        /// achievements, reads the duration, adds the running entry, announces it and charges the
        /// first slot of that type through ResetSpells.
        /// </summary>
        public void StartSpell(eSpellType spellType)
        {
            if (IsSpellRunning(spellType) == false)
            {
                isSpellUsed = true;

                if (spellType == eSpellType.RUN_FAST)
                {
                    Publish(new AchievementCounterEvent() { ev = "SPELL_SPEED", count = 1 });
                }

                Publish(new AchievementCounterEvent()
                {
                    ev = "SPELL_STARTED",
                    count = 1
                });

                // The key is built from the lower-cased type, so RUN_FAST reads
                // spell.run_fast.time, with a default of 1 second.
                float spellTimeout = ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell." + spellType.ToString().ToLower() + ".time", 1);
                runningSpells.Add(new sSpellData() { spellType = spellType, timeout = spellTimeout, startTimeout = spellTimeout });
                Publish(new OnSpellStartedEvent() { spellType = spellType });
                ResetSpells(spellType);
                SoundManager.GetInstance().PlaySound("bonus_activate");
            }
        }

        public void Update()
        {
            // Nothing advances before the kernel loads or while inputService returns a current
            // frame, so points, spell timers and readiness all pause together.
            if ((uFrame.Kernel.uFrameKernel.IsKernelLoaded == false) || (inputService.GetCurrentFrame() != null))
            {
                return;
            }

            timer += Time.deltaTime;
            // With both defaults at 1, Points rises by 1 each second; resetting the timer to 0
            // drops any time left over past the step.
            if (timer >= ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell.ui.time_step", 1))
            {
                timer = 0;
                Points += ConfigDatabase.instance.GetSection("globalsettings", "global").GetFloat("spell.ui.points", 1);
            }

            // Only the first expired spell is removed per frame because of the break; another
            // spell expiring in the same frame is removed on a later frame.
            for (int i = 0; i < runningSpells.Count; i++)
            {
                runningSpells[i].timeout -= Time.deltaTime;
                if (runningSpells[i].timeout < 0)
                {
                    var spellType = runningSpells[i].spellType;

                    runningSpells.RemoveAt(i);
                    Publish(new OnSpellStoppedEvent() { spellType = spellType });
                    break;
                }
            }

            powerValue += Time.deltaTime;
            if (powerValue > 100)
            {
                powerValue = 100;
            }

            // Readiness changes only when Points crosses a cost, so the slot event and the
            // AVAILABLE_<type> FSM event fire once per change. The slot event carries isActive
            // false when a slot becomes ready and true when it stops being ready.
            for (var i = 0; i < currentSpells.Count; i++)
            {
                if (Points >= currentSpells[i].points && currentSpells[i].isReady == false)
                {
                    currentSpells[i].isReady = true;
                    Publish(new UISpellSlotSetActiveEvent() { isActive = false, index = i });
                    GetComponent<PlayMakerFSM>().SendEvent("AVAILABLE_" + currentSpells[i].spellType);
                }
                else if (Points < currentSpells[i].points && currentSpells[i].isReady == true)
                {
                    currentSpells[i].isReady = false;
                    Publish(new UISpellSlotSetActiveEvent() { isActive = true, index = i });
                }
            }

            // Keys 1–3 publish StartSpellCmd, so the handler in Setup applies its index and
            // readiness check.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (currentSpells.Count == 0) return;
                StartSpellCmd cmd = new StartSpellCmd();
                cmd.spellType = currentSpells[0].spellType;
                cmd.index = 0;
                Publish(cmd);
            }

            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (currentSpells.Count < 2) return;
                StartSpellCmd cmd = new StartSpellCmd();
                cmd.spellType = currentSpells[1].spellType;
                cmd.index = 1;
                Publish(cmd);
            }

            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                if (currentSpells.Count < 3) return;
                StartSpellCmd cmd = new StartSpellCmd();
                cmd.spellType = currentSpells[2].spellType;
                cmd.index = 2;
                Publish(cmd);
            }
        }

        /// <summary>
        /// Charges only the first slot whose type matches, subtracting its cost through Points,
        /// where the value is clamped at 0, and marking the slot not ready. The next Update marks
        /// it ready again if Points still covers the cost.
        /// </summary>
        private void ResetSpells(eSpellType spellType)
        {
            for (int itemIndex = 0; itemIndex < currentSpells.Count; itemIndex++)
            {
                var item = currentSpells[itemIndex];
                if (spellType == item.spellType)
                {
                    Points -= item.points;
                    item.isReady = false;
                    Publish(new UISpellSlotSetActiveEvent() { isActive = true, index = itemIndex });
                    return;
                }
            }
        }

        public bool IsSpellRunning(eSpellType spellType)
        {
            for (int i = 0; i < runningSpells.Count; i++)
            {
                if (runningSpells[i].spellType == spellType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the fraction of the duration left, from 1 at the start toward 0; for example,
        /// startTimeout 5 and timeout 2 give 1 - 3/5 = 0.4. It returns -1 when the type is not
        /// running or its start timeout is near zero.
        /// </summary>
        public float GetRunningSpellPercent(eSpellType spellType)
        {
            if (runningSpells == null || runningSpells.Count == 0 || runningSpells.All(x => x.spellType != spellType))
            {
                return -1;
            }

            for (int i = 0; i < runningSpells.Count; i++)
            {
                if (runningSpells[i].spellType == spellType && Math.Abs(runningSpells[i].startTimeout) > 0.0001f)
                {
                    return 1 - (runningSpells[i].startTimeout - runningSpells[i].timeout) / runningSpells[i].startTimeout;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reports the readiness of the first slot of that type, or false when no slot holds it.
        /// </summary>
        public bool IsAvailable(eSpellType spellType)
        {
            if (currentSpells == null || currentSpells.Count == 0 || currentSpells.All(x => x.spellType != spellType))
            {
                return false;
            }
            for (int i = 0; i < currentSpells.Count; i++)
            {
                if (currentSpells[i].spellType == spellType)
                {
                    return currentSpells[i].isReady;
                }
            }
            return false;
        }

        /// <summary>
        /// Each ready spell starts in turn while the points left still pay for it, since each start
        /// spends points.
        /// </summary>
        public void TryUseAnySpell()
        {
            if (currentSpells != null)
            {
                for (int i = 0; i < currentSpells.Count; i++)
                {
                    if (currentSpells[i].isReady && Points >= currentSpells[i].points)
                    {
                        // A later slot of a type already started here is skipped inside
                        // StartSpell, because that type is now running.
                        StartSpell(currentSpells[i].spellType);
                    }
                }
            }
        }
    }
}
