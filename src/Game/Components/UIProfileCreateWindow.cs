/*
 * Drives the dialog that names and creates a user profile. Show clears the input and hides Cancel
 * while no profile exists. Create checks the typed name, trims it and rejects duplicates through
 * UserProfileManager. It then creates and selects the profile, refreshes the select window and the
 * profile display, closes this window and the select window, and opens the mode-select window.
 * Awake registers the static instance that other windows call.
 */
using Game.Classes;
using Game.Services;
using System;
using UnityEngine;

namespace Game.Components
{
    public class UIProfileCreateWindow : BaseWindow
    {
        public GameObject placeholder;
        public GameObject CancelButton;

        private UnityEngine.UI.InputField inputField;
        public static UIProfileCreateWindow instance;
        public override void Awake()
        {
            base.Awake();
            UIProfileCreateWindow.instance = this;
            inputField = GetComponentInChildren<UnityEngine.UI.InputField>();
            gameObject.SetActive(false);
        }

        public override void Show()
        {
            base.Show();
            inputField.text = string.Empty;
            // Cancel is hidden only while the profile list is empty, so the first profile cannot
            // be skipped from this window.
            if (UserProfileManager.GetInstance().profiles.Length == 0)
                CancelButton.SetActive(false);
            else CancelButton.SetActive(true);
        }

        public bool IsValid(string profileName)
        {
            // Rejects null, empty and all-space names. For example "   " has length 0 once its
            // spaces are removed, so it fails, while " ab " passes. Only the space character is
            // removed, so a name made of tabs passes.
            return !string.IsNullOrEmpty(profileName) && profileName.Replace(" ", string.Empty).Length > 0;
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void HidePlaceholder()
        {
            if (placeholder != null)
            {
                placeholder.GetComponent<UnityEngine.UI.Text>().enabled = false;
            }
        }

        public void Create()
        {
            SoundManager.GetInstance().PlaySound("assign");
            if (IsValid(inputField.text))
            {
                // The duplicate check and the new profile both use the trimmed name, so " ab " and
                // "ab" count as the same name.
                string name = inputField.text.Trim();
                if(UserProfileManager.GetInstance().ExistsCheck(name))
                {
                    UIMessageWindow.instance.ShowDialog(TR._("ui.message.alreadyexistsprofile"));
                    return;
                }
                UserProfileManager.GetInstance().CreateProfile(name);
                UserProfileManager.GetInstance().SelectProfile( UserProfileManager.GetInstance().GetProfile(name));
                UIProfileSelectWindow.instance.RefreshState();
                UIProfileDisplay.instance.Refresh();
                this.Hide();
                if (UIProfileSelectWindow.instance.gameObject.activeSelf)
                    UIProfileSelectWindow.instance.Hide();
                UIModeSelectWindow.instance.Show();
            }
            else
            {
                UIMessageWindow.instance.ShowDialog(TR._("ui.message.wrongprofilename"));
            }
        }
    }
}
