/*
 * Lets the player choose between relaxed and challenge mode. The two toggles are kept opposite,
 * loaded from the profile when the window is shown and written back by Select, which then shows a
 * confirmation message.
 */
using System;
using Assets.Game.Services;
using Game.Classes;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.Components
{
    public class UIModeSelectWindow : BaseWindow
    {
        public static UIModeSelectWindow instance;

        public int selectedIndex = 0;

        public Toggle relaxedToggle;

        public Toggle challengeToggle;

        public override void Awake()
        {
            base.Awake();
            instance = this;
            gameObject.SetActive(false);
            relaxedToggle.onValueChanged.AddListener(OnRelaxedValueChanged);
            challengeToggle.onValueChanged.AddListener(OnChallengeValueChanged);
        }

        /// <summary>
        /// Each toggle sets the other to its inverse. The chain stops because the second change
        /// sets the first to the value it already has.
        /// </summary>
        private void OnChallengeValueChanged(bool isOn)
        {
            this.relaxedToggle.isOn = !isOn;
        }

        private void OnRelaxedValueChanged(bool isOn)
        {
            this.challengeToggle.isOn = !isOn;
        }

        public override void Show()
        {
            var isRelaxed = UserProfileManager.GetInstance().GetCurrentProfile().GetGameMode() == eGameMode.RELAX;
            
            relaxedToggle.isOn = isRelaxed;
            // Derived from relaxedToggle rather than isRelaxed; both are equal after the line
            // above.
            challengeToggle.isOn = !relaxedToggle.isOn;
            base.Show();
        }

        public void Select()
        {
            if (relaxedToggle.isOn)
            {
                UserProfileManager.GetInstance().GetCurrentProfile().SetGameMode(eGameMode.RELAX);
            }
            else
            {
                UserProfileManager.GetInstance().GetCurrentProfile().SetGameMode(eGameMode.CHALLENGE);
            }
            base.Hide();
            // Needs UIMessageWindow.instance, so that window's Awake must have run.
            UIMessageWindow.instance.ShowDialog(TR._("ui.messages.mode_message"));
            
        }
    }
}
