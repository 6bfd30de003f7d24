/*
 * Tutorial step that points out one object by guid. With tutorials off, it finishes and publishes
 * LockScreenFake. Otherwise it shows or hides the named dialogue, shows the black screen, and
 * publishes an arrow event and a type-2 lock-screen event for the guid. It then freezes time and
 * finishes. Unlike FSM_LockEntities, it sends no enable event and does not hide float resources.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [UIHint(UIHint.Variable)]
    [Tooltip("Custom actions")]
    public class FSM_ShowTutorialObject : FsmStateAction
    {    
        public FsmString guid = new FsmString();
        public FsmString dialogName = new FsmString();
        public FsmBool isEnabled = new FsmBool();
        
        public override void OnEnter()
        {
            if (!Game.Classes.OptionsManager.Tutorial)
            {
                Finish();
                uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenFake());
                return;
            }

            if (!String.IsNullOrEmpty(dialogName.Value))
            {
                // When isEnabled is false, the dialogue is shown and the tutor lock is turned on;
                // when it is true, the dialogue is hidden and the lock is released.
                if (!isEnabled.Value)
                {
                    uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.ShowDialogueCmd()
                    {
                        name = dialogName.Value,
                        addInputLayer = false
                    });
                }
                else uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Services.HideDialogueCmd());
            }

            TutorialService.ShowBlackScreen();

            uFrame.Kernel.uFrameKernel.Instance.Publish(new Game.Classes.SetArrorEvent()
            {
                guid = guid.Value,
                enabled = isEnabled.Value
            });

            uFrame.Kernel.uFrameKernel.Instance.Publish(new LockScreenType2Event()
            {
                tutorLockEnabled = !isEnabled.Value,
                guid = guid.Value
            });

            Time.timeScale = 0;

            Finish();
        }
    }
}
