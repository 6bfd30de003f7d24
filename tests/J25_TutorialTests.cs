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
    /// J25: the tutorial's PlayMaker actions in level1, the test playing PlayMaker's part (entering a state's action,
    /// updating it every frame until it finishes), with TutorialService, the black screen and the dialogue window.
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
        public void J25_LockEntities_OnTheOak_ReleasedByClickingIt()
        {
            using (var s = Start())
            {
                Play(s, new FSM_LockEntities { guid = "oak", dialogName = "tutorial.oak" });
                s.Run("wait 1");
                Assert.Equal(0, Time.timeScale);
                Assert.Equal(1, Alpha("tutorial-black-screen"));
                Assert.False(Enabled("sword"));
                Assert.True(Enabled("oak"));
                Assert.Equal(new[] { "Top", "Top", "Top" }, new[] { "oak/stump", "oak/sapling", "oak/grown" }.Select(Layer));
                Assert.Equal(new[] { HintPoint("oak") }, Arrows());
                Assert.Equal(TR._("dialogue.tutorial.oak"), DialogueText(s));
                Assert.Contains("image=Icons/Dialogues/elder", s.Show("dialogue-tooltip/icon/Image"));

                // Only the oak takes the click.
                s.Run("click sword");
                Assert.Empty(s.Events("PushTaskCmd"));
                s.Run("click oak", "wait 1");
                Assert.Equal(1, Time.timeScale);
                Assert.True(Enabled("sword"));
                Assert.Equal("Default", Layer("oak/grown"));
                Assert.Empty(Arrows());
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.Equal(0, Alpha("tutorial-black-screen"));
                Assert.Equal(new[] { "SKIP_TUTORIAL_LMB" }, Sent());
                Assert.Single(s.Events("PushTaskCmd taskTarget=oak"));
                Assert.Empty(Host.Errors);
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
        public void J25_ShowUITutorial_BackdropAndArrow_LeftClickFadesThemOut()
        {
            using (var s = Start())
            {
                var action = Play(s, new FSM_ShowUITutorial { type = 2, dialogName = "tutorial.spells" }, 1);
                Assert.False(action.Finished);
                Assert.Equal(0, Time.timeScale);
                // Faded in while the game clock stands still.
                Assert.Equal(new[] { 1f, 1f }, new[] { Alpha("tutorial/back"), Alpha("tutorial/arrow3") });
                Assert.Contains(" disabled", s.Show("tutorial/arrow1"));
                Assert.Equal(1, Alpha("tutorial-black-screen"));
                Assert.Equal(TR._("dialogue.tutorial.spells"), DialogueText(s));

                s.Run("click 640 360", "wait 0.2");
                Assert.Equal(1, Time.timeScale);
                Assert.InRange(Alpha("tutorial/back"), 0.1f, 0.9f);
                s.Run("wait 0.5");
                Assert.Equal(new[] { 0f, 0f }, new[] { Alpha("tutorial/back"), Alpha("tutorial/arrow3") });
                Assert.Contains(" disabled", s.Show("tutorial/arrow3"));
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.Equal(new[] { "SKIP_TUTORIAL" }, Sent());
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J25_ShowTutorialObject_ArrowAndSpritesUp_LeftClickPutsThemBack()
        {
            using (var s = Start())
            {
                Play(s, new FSM_ShowTutorialObject { guid = "sword", dialogName = "tutorial.sword" });
                s.Run("wait 0.5");
                Assert.Equal(0, Time.timeScale);
                Assert.Equal("Top", Layer("sword"));
                Assert.Equal(new[] { HintPoint("sword") }, Arrows());
                Assert.Equal(TR._("dialogue.tutorial.sword"), DialogueText(s));
                // Nothing else is locked: other objects keep their colliders.
                Assert.True(Enabled("oak"));

                s.Run("click 0 1", "wait 0.5");
                Assert.Equal(1, Time.timeScale);
                Assert.Equal("Default", Layer("sword"));
                Assert.Empty(Arrows());
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.Equal(new[] { "SKIP_TUTORIAL" }, Sent());
            }
        }

        [Fact]
        public void J25_TutorialOff_FakeLock_AClickOutsideTheUISkips()
        {
            using (var s = Start())
            {
                OptionsManager.Tutorial = false;
                Play(s, new FSM_LockEntities { guid = "oak", dialogName = "tutorial.oak" });
                Play(s, new FSM_ShowTutorialObject { guid = "sword", dialogName = "tutorial.sword" });
                Play(s, new FSM_ShowUITutorial { type = 0, dialogName = "tutorial.spells" });
                Assert.Equal(3, s.Events("LockScreenFake").Count());
                Assert.Empty(s.Events("ShowDialogueCmd"));
                Assert.Empty(s.Events("LockScreenType1Event"));
                Assert.Equal(1, Time.timeScale);
                Assert.True(Enabled("sword"));

                s.Run("click spell-bar");
                Assert.Empty(Sent());
                s.Run("click 0 1", "click 0 1");
                Assert.Equal(new[] { "SKIP_TUTORIAL" }, Sent());
            }
        }

        [Fact]
        public void J25_ShowDialogue_AClickClosesIt()
        {
            using (var s = Start())
            {
                Assert.True(Play(s, new FSM_ShowDialogue { name = "tutorial.welcome" }).Finished);
                s.Run("wait 0.5");
                Assert.Equal(TR._("dialogue.tutorial.welcome"), DialogueText(s));
                Assert.Contains("image=Icons/Dialogues/elder", s.Show("dialogue-tooltip/icon/Image"));
                Assert.Equal("dialogue", Service<InputService>().GetCurrentFrame());

                // The click goes to the dialogue, not to the map.
                s.Run("click oak");
                Assert.StartsWith("show dialogue-tooltip: inactive", s.Show("dialogue-tooltip"));
                Assert.Null(Service<InputService>().GetCurrentFrame());
                Assert.Empty(s.Events("PushTaskCmd"));
                s.Run("click oak");
                Assert.Single(s.Events("PushTaskCmd"));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J25_SendQuestEvent_CompletesTheTaskEventGoal()
        {
            using (var s = Start())
            {
                // The tutorial's goal list (level_0: a task-event goal completed by the tutorial's quest event).
                GameScene.overrideLevelNumber = 0;
                s.Run("load level1", "wait 2", "press ui-briefing-panel/window/close", "wait 1", "click 640 360", "wait 0.5");
                var row = Player.Resolve("ui-goals/goal(Clone)");
                Assert.Contains(TR._("goal.level_0.tutorial"), s.Show("ui-goals/goal(Clone)/Text"));
                Play(s, new FSM_SendQuestEvent { ev = "TUTORIAL_DONE" });
                Assert.Contains("event GoalEventCmd ev=\"TUTORIAL_DONE\" data=null", s.Lines);
                Assert.True(row.GetComponent<Animator>().GetBool("isComplete"));
                Assert.Single(s.Events("LevelGameWin"));
                Assert.Empty(Host.Errors);
            }
        }

        [Fact]
        public void J25_DisableObjectWithNotification_ClickShowsTheRedHintAndArrow_EnableObject()
        {
            using (var s = Start())
            {
                Assert.True(Play(s, new FSM_DisableObjectWithNotification(), 0, "sword").Finished);
                s.Run("click sword");
                Assert.Equal(TR._("hint.tutorial.sword"), s.LastRefusal());
                Assert.Contains("headerColor=RGBA(0.737, 0.043, 0.043, 1.000)", s.Events("ShowHintCmd").Single(l => l.Contains("click=True")));
                Assert.Equal(new[] { HintPoint("sword") }, Arrows());
                Assert.Empty(s.Events("PushTaskCmd"));

                Play(s, new FSM_EnableObject { gameObject = Player.Resolve("sword") });
                s.Run("wait 2.5", "click sword");
                Assert.Single(s.Events("PushTaskCmd taskTarget=sword"));
                Assert.Single(s.Events("ShowHintCmd"), l => l.Contains("click=True"));
            }
        }

        [Fact]
        public void J25_MoveCharacter_TheVillagerWalksToTheStones_FinishesOnArrival()
        {
            using (var s = Start())
            {
                var villager = Player.Resolve("villager");
                var action = Play(s, new FSM_MoveCharacter { go = Player.Resolve("stones") }, 0.3f, "villager");
                Assert.False(action.Finished);
                Assert.True(villager.GetComponent<Mover>().IsMoving());
                Update(s, action, 10);
                Assert.True(action.Finished);
                Assert.InRange(Vector2.Distance(villager.transform.position, Player.Resolve("stones").transform.position), 0, 0.2f);
            }
        }

        [Fact]
        public void J25_RemoveRoofByTime_WaitsThenFadesOverItsTime_ThenHides()
        {
            using (var s = Start())
            {
                var roof = Get<SpriteRenderer>("roof");
                Assert.True(Play(s, new FSM_RemoveRoofByTime { fsmGameObject = roof.gameObject, maxTimeout = 2, maxWaitTimeout = 0.5f }, 1).Finished);
                s.Run("wait 0.3");
                Assert.Equal(0, roof.material.GetFloat("_CutOff"));
                // 0.5 s into a 2 s fade (after the 0.5 s wait): three quarters left.
                s.Run("wait 0.7");
                Assert.InRange(roof.material.GetFloat("_CutOff"), 0.7f, 0.8f);
                s.Run("wait 1");
                Assert.InRange(roof.material.GetFloat("_CutOff"), 0.2f, 0.3f);
                Assert.True(roof.gameObject.activeSelf);
                s.Run("wait 0.6");
                Assert.False(roof.gameObject.activeSelf);
            }
        }

        [Fact]
        public void J25_PlayFX_PlaySound_ChangeState_FireOnceTheirTimeRunsOut()
        {
            using (var s = Start())
            {
                var fx = Play(s, new FSM_PlayFXByTime { go = Player.Resolve("well"), time = 1, fxName = "fx-repairs" }, 0.9f);
                var sound = Play(s, new FSM_PlaySound { go = Player.Resolve("well"), time = 1, soundName = "build_up", soundPosition = new Vector3(2, 2, 0) }, 0.9f);
                var state = Play(s, new Fsm_ChangeStateByTime { go = Player.Resolve("bridge"), time = 1, idx = 2 }, 0.9f);
                Assert.False(fx.Finished || sound.Finished || state.Finished);
                Assert.Empty(s.Events("PlayFXCmd fxName=\"fx-repairs\""));
                Assert.Equal(0, Get<ResourceRepairable>("bridge").level);

                foreach (var action in new FsmStateAction[] { fx, sound, state })
                    Update(s, action, 0.2f);
                Assert.Single(s.Events("PlayFXCmd fxName=\"fx-repairs\" position=(-1.5, -0.2, 0.0) owner=well"));
                var played = Object.FindObjectsOfType<AudioPoolable>().Single(a => a.GetSource().clip != null && a.GetSource().clip.name == "build_up");
                Assert.Equal(new Vector3(2, 2, 0), played.transform.position);
                Assert.Equal(2, Get<ResourceRepairable>("bridge").level);
                Assert.StartsWith("show bridge/level2: active", s.Show("bridge/level2"));

                // Entered again, the state counts its full time again.
                Assert.False(Play(s, fx, 0.5f).Finished);
                Assert.True(Update(s, fx, 0.6f).Finished);
                Assert.Equal(2, s.Events("PlayFXCmd fxName=\"fx-repairs\"").Count());
                Assert.Empty(Host.Errors);
            }
        }
    }
}
