/*
 * Models an object with visual stages, one child transform per stage, that advances one level per
 * finished task. KernelLoaded collects and hides the children, then shows the current level. Each
 * finished task calls LevelUp, which shows the next child and reloads config for the new level.
 * The base finish runs only when no next stage remains, and input and the require list are gated
 * on there being a next stage.
 */
using UnityEngine;
using Game.Services;
using System.Collections.Generic;
using UniRx;

namespace Game.Classes
{
    public class ResourceRepairable : ResourceMapEntity
    {
        /// <summary>
        /// Children in hierarchy order; the index equals the level.
        /// </summary>
        protected Transform[] stateTransforms;
        public int level = 0;

        public override void Awake()
        {
            base.Awake();
            deactivateOnFinished = false;
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            InitializeStates();
            OnLevelInitialize();
        }

        public override void OnPathLoaded()
        {
            base.OnPathLoaded();
            // An object that is already at its last stage when the path loads is finished at once,
            // without levelling up.
            if (!IsHaveNextState())
            {
                base.OnTaskFinished();
                gameObject.SendMessage("DisableHighlighting", SendMessageOptions.DontRequireReceiver);
            }
        }

        protected virtual bool IsHaveNextState()
        {
            if (stateTransforms == null)
                return false;
            // With 3 children, levels 0 and 1 have a next state and level 2 is final.
            return level < stateTransforms.Length - 1;
        }
        public override bool IsWorkAvailable()
        {
            return IsHaveNextState() && base.IsWorkAvailable();
        }

        public override void OnInputEnter()
        {
            // Enter also works for a disabled entity whose eventOnDisabled flag is set.
            if(IsWorkAvailable() || (!isEnabled && eventOnDisabled))
            {
                base.OnInputEnter();
            }
        }

        public override void OnInputExit()
        {
            if (IsHaveNextState() )
            {
                base.OnInputExit();
            }
        }

        public virtual void OnLevelInitialize()
        {
            SetState(level);
        }

        public virtual void SetState(int idx)
        {
            for (int i = 0; i < stateTransforms.Length; i++)
            {
                stateTransforms[i].gameObject.SetActive(i == idx);

            }
        }

        /// <summary>
        /// Jumps to the given level from a message, then runs the base finish and disables
        /// highlighting whether or not further stages remain.
        /// </summary>
        public void SendMessageSetState(int idx)
        {
            level = idx;
            SetState(idx);
            base.OnTaskFinished();
            gameObject.SendMessage("DisableHighlighting", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void InitializeStates()
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                children.Add(child);
                // children[i] is the child just added, so every child starts hidden until SetState
                // picks one.
                children[i].gameObject.SetActive(false);
            }

            stateTransforms = children.ToArray();
        }

        public void ResetConfig()
        {
            this._config = null;
        }

        public virtual void OnLevelIncrease()
        {
            SetState(level);
        }

        /// <summary>
        /// GetConfigKey builds its key from level, so level must rise before the config is cleared
        /// and loaded again.
        /// </summary>
        public virtual void LevelUp()
        {
            level++;
            OnLevelIncrease();
            ResetConfig();
            LoadConfig();
        }

        public override void OnTaskFinished()
        {
            LevelUp();
            if (!IsHaveNextState())
            {
                // Bridge ids earn an extra achievement when they reach their final stage.
                if (id == "obstacle.bridge1" || id == "obstacle.bridge0")
                {
                    Publish(new AchievementCounterEvent()
                    {
                        ev = "BRIDGE_BUILDED",
                        count = 1
                    });
                }
                base.OnTaskFinished();
                gameObject.SendMessage("DisableHighlighting", SendMessageOptions.DontRequireReceiver);
            }
            // Sent on every finish, whether or not the final stage was reached.
            if (fsm != null)
            {
                fsm.SendEvent("ON_KEY_ADDED");
            }
        }
        /// <summary>
        /// Nothing is required once the last stage is reached.
        /// </summary>
        public override Resource[] GetRequire()
        {
            if (IsHaveNextState())
            {
                return base.GetRequire();
            }
            else
                return new Resource[] { };
        }

        public override void OnInputDown()
        {
            if(IsHaveNextState())
            {
                base.OnInputDown();
            }
        }

        /// <summary>
        /// Keys are the id, two underscores and the level, so id gate at level 2 gives gate__2; a
        /// non-negative overrideLevel replaces level.
        /// </summary>
        public override string GetConfigKey(int overrideLevel = -1)
        {
            return this.id + "__" + (overrideLevel >= 0 ? overrideLevel : level);
        }
        
    }
}
