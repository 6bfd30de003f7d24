using System.Collections.Generic;
using System.Linq;
using Game.Classes.Goals;
using Game.Components;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

namespace Game.Services
{
    /// <summary>
    /// A quest event for every goal of the level; data may be null.
    /// </summary>
    public class GoalEventCmd
    {
        public string ev;
        public object[] data;
    }

    /// <summary>
    /// Builds the level's goals from the sections named by its levelbalance "goals" key (table
    /// "goals", class named by each section's "type"), keeps one row per shown goal under the
    /// row template's parent, and publishes LevelGameWin once every goal is complete. A goal with
    /// showAfter is shown once the goal with that id is complete.
    /// </summary>
    public class GoalService : SystemServiceMonoBehavior
    {
        public UIGoalEntity original;

        private List<BaseGoal> goals = new List<BaseGoal>();
        private List<UIGoalEntity> rows = new List<UIGoalEntity>();
        private bool won;

        public override void Setup()
        {
            base.Setup();
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Instantiated && x.SceneRoot is GameScene).Subscribe(x =>
            {
                GameSceneSettings settings = (x.SceneRoot as GameScene).Settings;
                LoadGoals(settings != null ? settings.levelNumber : 0);
            });
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Loaded && x.SceneRoot is GameScene).Subscribe(x => UpdateGoals());
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => ClearGoals());
            OnEvent<EventResourcesChanged>().Subscribe(x => UpdateGoals());
            OnEvent<GoalEventCmd>().Subscribe(x =>
            {
                foreach (var goal in goals)
                {
                    goal.OnEvent(x.ev, x.data ?? new object[0]);
                }
                UpdateGoals();
            });
            original.gameObject.SetActive(false);
        }

        public string[] GetStringGoals()
        {
            return goals.Where(IsShown).Select(x => x.GetDescription()).ToArray();
        }

        private void LoadGoals(int level)
        {
            ClearGoals();
            var names = ConfigDatabase.instance.GetSection("levelbalance", "level_" + level).GetStringArray("goals");
            foreach (var name in names)
            {
                var section = ConfigDatabase.instance.GetSection("goals", name);
                switch (section.GetString("type", string.Empty))
                {
                    case "ResourceGoal":
                        goals.Add(new ResourceGoal(section));
                        break;
                    case "TaskEventGoal":
                        goals.Add(new TaskEventGoal(section));
                        break;
                    case "TaskFinishedGoal":
                        goals.Add(new TaskFinishedGoal(section));
                        break;
                    default:
                        Debug.LogError("[goals] unknown type of goal " + name);
                        break;
                }
            }
        }

        private void ClearGoals()
        {
            foreach (var row in rows)
            {
                Destroy(row.gameObject);
            }
            rows.Clear();
            goals.Clear();
            won = false;
        }

        private bool IsShown(BaseGoal goal)
        {
            return string.IsNullOrEmpty(goal.showAfter) || goals.Any(x => x.id == goal.showAfter && x.IsComplete());
        }

        private void UpdateGoals()
        {
            foreach (var goal in goals)
            {
                if (IsShown(goal) && !rows.Any(x => x.goal == goal))
                {
                    // Rows are fresh copies each level: a row never forgets that it completed.
                    var row = Instantiate(original, original.transform.parent);
                    row.transform.localPosition = original.transform.localPosition + Vector3.down * (((RectTransform)original.transform).sizeDelta.y * rows.Count);
                    row.goal = goal;
                    row.gameObject.SetActive(true);
                    rows.Add(row);
                }
            }
            foreach (var row in rows)
            {
                row.UpdateState();
            }
            if (!won && goals.Count > 0 && goals.All(x => x.Update()))
            {
                won = true;
                Publish(new LevelGameWin());
            }
        }
    }
}
