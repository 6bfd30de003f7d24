/*
 * Tutorial step that freezes the game and locks the screen around one entity. With tutorials off,
 * it finishes and publishes LockScreenFake instead. Otherwise it stops time, shows or hides the
 * named dialogue and shows the black screen. It then publishes enable and arrow events for the
 * entity's guid and a type-1 lock-screen event, hides all float resources and finishes in the same
 * frame.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [UIHint(UIHint.Variable)]
    [Tooltip("Custom actions")]
    public class FSM_LockEntities : FsmStateAction
    {
        public FsmString guid = new FsmString();
        public FsmString dialogName = new FsmString();
        public FsmBool isEnabled = new FsmBool();
        public FsmBool RightMouseButton = new FsmBool();

        public override void OnEnter()
        {
            if (!Game.Classes.OptionsManager.Tutorial)
            {
                Finish();
                uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenFake());
                return;
            }

            // With timeScale at 0, Time.deltaTime is 0, so the countdown actions in this code
            // stall until something restores time.
            Time.timeScale = 0;

            if (!String.IsNullOrEmpty(dialogName.Value))
            {
                // When isEnabled is false, the dialogue is shown and the tutor lock is turned on;
                // when it is true, the dialogue is hidden and the lock is released.
                if (!isEnabled.Value)
                {
                    uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.ShowDialogueCmd()
                    {
                        name = dialogName.Value,
                        addInputLayer = false,
                        onlyRMB = RightMouseButton.Value
                    });
                }
                else uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.HideDialogueCmd());
            }

            TutorialService.ShowBlackScreen();

            uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Classes.SetEnableEvent()
            {
                guid = guid.Value,
                enabled = isEnabled.Value
            });

            uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Classes.SetArrorEvent()
            {
                guid = guid.Value,
                enabled = isEnabled.Value
            });

            uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenType1Event()
            { 
                tutorLockEnabled = !isEnabled.Value,
                rightMouse = RightMouseButton.Value
            });

            uFrame.Kernel.uFrameKernel.Container.Resolve<Game.Services.FloatResourceVisualizer>().HideAll();

            Finish();
        }
    }
}
