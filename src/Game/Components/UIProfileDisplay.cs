/*
 * Shows the current profile's name and opens the profile-select window on request. Refresh clears
 * the text and sets the CanvasGroup alpha to 0 when there is no current profile; otherwise it
 * shows the name at full alpha.
 */
using Game.Classes;
using Game.Services;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    class UIProfileDisplay : MonoBehaviour
    {
        public static UIProfileDisplay instance;
        private Text text;

        public void Awake()
        {
            instance = this;
            text = this.GetComponentInChildren<Text>();
            text.text = string.Empty;
        }
        
        public void Refresh()
        {
            UserProfile profile = UserProfileManager.GetInstance().GetCurrentProfile(false);

            text.text = (profile == null)? string.Empty: profile.name;

            CanvasGroup cg = GetComponent<CanvasGroup>();
            if(profile == null)
            {
                cg.alpha = 0;
            }
            else
            {
                cg.alpha = 1;  
            }
        }

        public void SelectProfile()
        {
            SoundManager.GetInstance().PlaySound("assign");
            UIProfileSelectWindow.instance.Show();
            // Called after Show so the slots match the current profile list and selection.
            UIProfileSelectWindow.instance.RefreshState();
        }
    }
}
