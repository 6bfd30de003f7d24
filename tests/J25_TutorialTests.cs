using System.Collections.Generic;
using System.Linq;
using Example;
using Game;
using Game.Classes;
using Game.Components;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static Tests.LevelPlay;

namespace Tests
{
    /// <summary>
    /// J25: the tutorial level (level0) played by clicks through its graph on TutorialService's FSM, with the black screen
    /// and the dialogue window; then the branches the graph does not take, the test playing PlayMaker's part in level1
    /// (entering a state's action, updating it every frame until it finishes).
    /// </summary>
    public class J25_TutorialTests
    {
        /// <summary>Enters the action on the owner's FSM, then updates it for `seconds` (see Update).</summary>
        static T Play<T>(Session s, T action, float seconds = 0, string owner = "Kernel") where T : FsmStateAction
        {
            action.Owner = Player.Resolve(owner);
            action.Finished = false;
            action.OnEnter();
            return Update(s, action, seconds);
        }

        /// <summary>Runs frames for `seconds`, updating the action after each until it finishes.</summary>
        static T Update<T>(Session s, T action, float seconds) where T : FsmStateAction
        {
            for (float t = 0; t < seconds && !action.Finished; t += Player.Step)
            {
                s.Run("wait 0");
                action.OnUpdate();
            }
            return action;
        }

        static List<string> Sent()
        {
            return Player.Resolve("Kernel").GetComponent<PlayMakerFSM>().SentEvents;
        }

        static float Alpha(string path)
        {
            return Player.Resolve(path).GetComponent<CanvasGroup>().alpha;
        }

        static bool Enabled(string path)
        {
            return Player.Resolve(path).GetComponent<Collider2D>().enabled;
        }

        static string Layer(string path)
        {
            return Player.Resolve(path).GetComponent<SpriteRenderer>().sortingLayerName;
        }

        /// <summary>The guide arrows shown over map objects (HelperService's pooled copies).</summary>
        static Vector3[] Arrows()
        {
            return Object.FindObjectsOfType<Entity>().Where(e => e.name == "arrow").Select(e => e.transform.position).ToArray();
        }

        static Vector3 HintPoint(string name)
        {
            return Get<ResourceMapEntity>(name).GetHintPosition();
        }

        static string DialogueText(Session s)
        {
            return s.Show("dialogue-tooltip/back/Text").Split('"')[1];
        }

        [Fact]
        public void J25_TheTutorialLevel_StepByStepOnClicks_IsWon()
        {
            using (var s = Start(level: "level0"))
            {
                // A dialogue and the UI tutorial's backdrop and arrow over a stopped clock.
                Assert.Equal(TR._("dialogue.tutorial.welcome"), DialogueText(s));
                Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Alpha("tutorial/back"), Alpha("tutorial/arrow1"), Alpha("tutorial-black-screen") });
                Assert.Equal(0, Time.timeScale);
                s.Run("click 0 1", "wait 0.2");
                // The villager walks, one roof goes at once, the house's after a wait and a fade.
                Assert.True(Get<Mover>("villager").IsMoving());
                Assert.False(Player.Resolve("mainbuilding-roof").activeSelf);
                s.Run("wait 1.3");
                Assert.InRange(Get<SpriteRenderer>("roof").material.GetFloat("_CutOff"), 0.4f, 0.6f);
                // The sword, disabled from the start, answers with its notice and arrow.
                s.Run("click sword");
                Assert.Equal(TR._("hint.tutorial.sword"), s.LastRefusal());
                Assert.Equal(new[] { HintPoint("sword") }, Arrows());

                // An effect and a sound on the house after their time, then the lock on the oak.
                s.Run("wait 1.6");
                Assert.False(Player.Resolve("roof").activeSelf);
                Assert.Single(s.Events("PlayFXCmd fxName=\"fx-repairs\" position=(-3.5, 0.5, 0.0) owner=house"));
                Assert.Equal(new Vector3(-3.5f, 1.1f, 0), Object.FindObjectsOfType<AudioPoolable>().Single(a => a.GetSource().clip != null && a.GetSource().clip.name == "build_up").transform.position);
                Assert.Equal(0, Time.timeScale);
                Assert.False(Enabled("well"));
                Assert.Contains(HintPoint("oak"), Arrows());
                Assert.Equal(TR._("dialogue.tutorial.oak"), DialogueText(s));
                s.Run("click well", "click oak", "wait 1.2");
                Assert.Single(s.Events("PushTaskCmd"));
                Assert.Contains("event PushTaskCmd taskTarget=oak", s.Lines);
                Assert.Equal(2, Get<ResourceRepairable>("bridge").level);

                // The sword enabled and shown over a stopped clock; a click anywhere ends the tutorial.
                Assert.Equal("Top", Layer("sword"));
                Assert.Equal(TR._("dialogue.tutorial.sword"), DialogueText(s));
                Assert.Equal(0, Time.timeScale);
                s.Run("click 0 1", "wait 2");
                Assert.Contains("event GoalEventCmd ev=\"tutorial_done\" data=null", s.Lines);
                Assert.Single(s.Events("LevelGameWin"));
                Assert.Equal(new[] { "SKIP_TUTORIAL", "SKIP_TUTORIAL_LMB", "SKIP_TUTORIAL" }, Sent());
                Assert.True(Get<ResourceMapEntity>("sword").isEnabled);
                Assert.InRange(Vector2.Distance(Player.Resolve("villager").transform.position, Player.Resolve("stones").transform.position), 0, 0.2f);
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J25_TutorialOff_FakeLocks_AClickOutsideTheUISkipsEach()
        {
            using (var s = new Session("level0"))
            {
                OptionsManager.Tutorial = false;
                s.Run("wait 2", "press ui-briefing-panel/window/close", "wait 1", "click 640 360", "wait 0.5", "click spell-bar");
                Assert.Empty(Sent());
                s.Run("click 0 1", "wait 3.5", "click 0 1", "wait 1.5", "click 0 1", "wait 2");
                Assert.Equal(3, s.Events("LockScreenFake").Count());
                Assert.Empty(s.Events("LockScreenType1Event"));
                Assert.Empty(s.Events("LockScreenType2Event"));
                Assert.Single(s.Events("LevelGameWin"));
            }
        }

        [Fact]
        public void LockEntities_RightMouseButton_OnlyARightClickReleases()
        {
            using (var s = Start())
            {
                Play(s, new FSM_LockEntities { guid = "oak", dialogName = "tutorial.cancel", RightMouseButton = true });
                s.Run("click oak", "wait 0.5");
                Assert.Equal(0, Time.timeScale);
                Assert.True(Service<TutorialService>().isTutorLockType1);
                Assert.False(Enabled("sword"));
                Assert.Equal(TR._("dialogue.tutorial.cancel"), DialogueText(s));

                s.Run("rclick oak", "wait 0.5");
                Assert.Equal(1, Time.timeScale);
                Assert.False(Service<TutorialService>().isTutorLockType1);
                Assert.True(Enabled("sword"));
                Assert.Empty(Arrows());
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.Single(s.Events("CancelTaskCmd taskTarget=oak"));
                Assert.DoesNotContain("SKIP_TUTORIAL_LMB", Sent());
            }
        }

        [Fact]
        public void LockEntities_IsEnabledIsInverted_TrueLiftsTheLock()
        {
            using (var s = Start())
            {
                Play(s, new FSM_LockEntities { guid = "oak", dialogName = "tutorial.oak" });
                s.Run("wait 0.5");
                // isEnabled true: the others' colliders, the oak's sprites and arrow back, the dialogue hidden, no lock.
                Play(s, new FSM_LockEntities { guid = "oak", dialogName = "tutorial.oak", isEnabled = true });
                s.Run("wait 0.5");
                Assert.True(Enabled("sword"));
                Assert.Equal("Default", Layer("oak/grown"));
                Assert.Empty(Arrows());
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.False(Service<TutorialService>().isTutorLockType1);
                s.Run("click oak");
                Assert.Empty(Sent());
            }
        }

        [Fact]
        public void TimedActions_EnteredAgain_CountTheirFullTimeAgain()
        {
            using (var s = Start())
            {
                var fx = Play(s, new FSM_PlayFXByTime { go = Player.Resolve("well"), time = 1, fxName = "fx-repairs" }, 1.1f);
                Assert.True(fx.Finished);
                Assert.False(Play(s, fx, 0.5f).Finished);
                Assert.True(Update(s, fx, 0.6f).Finished);
                Assert.Equal(2, s.Events("PlayFXCmd fxName=\"fx-repairs\"").Count());
            }
        }
    }
}
