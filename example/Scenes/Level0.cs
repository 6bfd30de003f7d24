/*
 * Builds the tutorial level on top of level1's map. It then adds a roof entity over the main
 * building, an idle/walk graph for the villager, and the sword graph with a start action. Last
 * comes a TutorialGraph that holds the tutorial's states. Build must run in this order: every
 * lookup after Map finds an object that Map created. TutorialGraph installs its states into
 * TutorialService's PlayMakerFSM when LevelGameStart fires, and it sets an empty graph there when
 * it is destroyed.
 */
using Game.Classes;
using Game.Services;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using uFrame.Kernel;
using UniRx;
using UnityEngine;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The tutorial level (level0): level1's map with a roof over the main building, the villager's and the sword's
    /// graphs, and the tutorial graph that TutorialService's FSM plays from the level's start.
    /// </summary>
    public static class Level0Scene
    {
        public static void Build()
        {
            // Must come first, since GameObject.Find returns null for any object Map has not made
            // yet.
            Level1Scene.Map("level0");
            var building = GameObject.Find("MainBuilding").transform.position;
            // Sits 0.8 above the building's centre: for example, MainBuilding at (-5, -2) gives a
            // roof at (-5, -1.2).
            var roof = B.Go("mainbuilding-roof", null, building.x, building.y + 0.8f);
            B.Renderer(roof, "Sprites/Map/mainbuilding-roof");
            B.Add<RoofEntity>(roof, r => r.timeout = 0);
            var villager = GameObject.Find("villager").AddComponent<PlayMakerFSM>();
            // The villager stays idle until the tutorial's village state sends WALK through
            // CallMethod, and then it walks to the stones.
            villager.SetGraph(
                new FsmState("idle") { Transitions = { { "WALK", "walk" } } },
                new FsmState("walk", new FSM_MoveCharacter { go = GameObject.Find("stones") }));
            // Unlike level1, the sword's start state runs FSM_DisableObjectWithNotification; arm
            // still follows ON_RESOURCE_TASK_FINISHED.
            Level1Scene.SwordGraph(new FSM_DisableObjectWithNotification());
            var house = GameObject.Find("house");
            // This `roof` is the house roof made by AddRoof, not the mainbuilding-roof created
            // above.
            var houseRoof = GameObject.Find("roof");
            var sword = GameObject.Find("sword");
            // No lock follows another at once: a click that releases one can't reach the next.
            B.Add<TutorialGraph>(B.Go("tutorial"), t => t.states = new[]
            {
                new FsmState("welcome", new FSM_ShowDialogue { name = "tutorial.welcome" }, new FSM_ShowUITutorial { type = 0 })
                    { Transitions = { { "SKIP_TUTORIAL", "village" } } },
                new FsmState("village",
                    new CallMethod { behaviour = villager, methodName = "SendEvent", parameters = new object[] { "WALK" } },
                    new FSM_RemoveRoof { go = roof },
                    new FSM_RemoveRoofByTime { fsmGameObject = houseRoof, maxWaitTimeout = 0.5f, maxTimeout = 2 })
                    { Transitions = { { "FINISHED", "house" } } },
                new FsmState("house",
                    new FSM_PlayFXByTime { go = house, time = 3, fxName = "fx-repairs" },
                    new FSM_PlaySound { go = house, time = 3, soundName = "build_up", soundPosition = houseRoof.transform.position })
                    { Transitions = { { "FINISHED", "oak" } } },
                new FsmState("oak", new FSM_LockEntities { guid = "oak", dialogName = "tutorial.oak" })
                    { Transitions = { { "SKIP_TUTORIAL_LMB", "bridge" }, { "SKIP_TUTORIAL", "bridge" } } },
                new FsmState("bridge", new Fsm_ChangeStateByTime { go = GameObject.Find("bridge"), time = 1, idx = 2 })
                    { Transitions = { { "FINISHED", "sword" } } },
                new FsmState("sword", new FSM_EnableObject { gameObject = sword }, new FSM_ShowTutorialObject { guid = "sword", dialogName = "tutorial.sword" })
                    { Transitions = { { "SKIP_TUTORIAL", "done" } } },
                new FsmState("done", new FSM_SendQuestEvent { ev = "tutorial_done" })
            });
        }
    }

    /// <summary>Plays the part of the tutorial's FSM asset: TutorialService's FSM runs the graph from the level's start until the level unloads.</summary>
    public class TutorialGraph : uFrameComponent
    {
        public FsmState[] states;

        void Awake()
        {
            // The service is looked up when each LevelGameStart arrives, not in Awake, and the
            // graph is installed each time.
            OnEvent<LevelGameStart>().Subscribe(x => FindObjectOfType<TutorialService>().GetComponent<PlayMakerFSM>().SetGraph(states));
        }

        protected override void OnDestroy()
        {
            var service = FindObjectOfType<TutorialService>();
            // The null check covers unloading, when the service may already be gone; SetGraph with
            // no states detaches this graph.
            if (service != null)
                service.GetComponent<PlayMakerFSM>().SetGraph();
        }
    }
}
