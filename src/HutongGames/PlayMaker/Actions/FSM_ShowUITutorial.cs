/*
 * Tutorial step for a UI hint. It shows the optional dialogue, the black screen and the UI
 * tutorial of the given type, turns the type-2 screen lock on and freezes time. With tutorials
 * off, or with HideInEasyMode set while the profile is in RELAX mode, it finishes and publishes
 * LockScreenFake instead.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("Custom actions")]
    [UIHint(UIHint.Variable)]
    public class FSM_ShowUITutorial : FsmStateAction
    {
        /// <summary>
        /// This is a plain bool rather than an FsmBool, so it is set in the inspector and can't be
        /// bound to an FSM variable.
        /// </summary>
        public bool HideInEasyMode = false;

        public FsmInt type = new FsmInt();
        public FsmString dialogName = new FsmString();

        public override void OnEnter()
        {
            if (!Game.Classes.OptionsManager.Tutorial)
            {
                Finish();
                uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenFake());
                return;
            }

            if (HideInEasyMode && Game.Classes.UserProfileManager.instance.GetCurrentProfile(true).GetGameMode() == Game.Classes.eGameMode.RELAX)
            {
                Finish();
                uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenFake());
                return;
            }

            if (!String.IsNullOrEmpty(dialogName.Value))
            {
                uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.ShowDialogueCmd()
                {
                    name = dialogName.Value,
                    addInputLayer = false
                });
            }

            TutorialService.ShowBlackScreen();

            uFrame.Kernel.uFrameKernel.Instance.Publish(new ShowUITutorial()
            {
                type = type.Value
            });

            uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenType2Event()
            {
                tutorLockEnabled = true
            });

            // Unlike the other tutorial actions, this path doesn't call Finish, so the action
            // stays active after entry.
            Time.timeScale = 0;
        }
    }
}
