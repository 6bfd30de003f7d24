/*
 * Lists profiles in a fixed set of slot children under listTransform and lets the player pick,
 * create, remove or select one. selectedIndex is an index into both slots and
 * UserProfileManager.profiles, and RefreshState puts profile i into slot i. RefreshState also
 * resets the selection to the current profile. Clicks handled in Update move the selection, and
 * OnSelect, OnRemove and OnCreate act on it through UserProfileManager, UIPromptWindow and
 * UIProfileCreateWindow.
 */
using Game.Classes;
using Game.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Components
{
    public class UIProfileSelectWindow : BaseWindow
    {
        public static UIProfileSelectWindow instance;

        public int selectedIndex;

        public UnityEngine.UI.Button createProfileButton;
        public UnityEngine.UI.Button removeProfileButton;
        public UnityEngine.UI.Button selectProfileButton;
        public Transform listTransform;

        public Transform[] slots;

        public override void Awake()
        {
            base.Awake();
            instance = this;

            // The number of children sets the slot count, which limits the create button. Every
            // slot starts hidden until RefreshState fills it.
            slots = new Transform[listTransform.childCount];
            for (int i = 0; i < listTransform.childCount; i++)
            {
                slots[i] = listTransform.GetChild(i);
                slots[i].gameObject.SetActive(false);
            }
            gameObject.SetActive(false);
            UserProfileManager pm = UserProfileManager.GetInstance();
            selectedIndex = pm.GetCurrentProfileIndex();
        }

        public void RefreshState()
        {
            UserProfileManager pm = UserProfileManager.GetInstance();
            for (int i = 0; i < slots.Length; i++)
            {
                // Profiles beyond the slot count are not shown; for example, 5 profiles and 4
                // slots fill slots 0 to 3.
                if (i < pm.profiles.Length)
                {
                    slots[i].gameObject.SetActive(true);
                    slots[i].GetComponentInChildren<Text>(true).text = pm.profiles[i].name;
                }
                else
                {
                    slots[i].gameObject.SetActive(false);
                }
            }
            selectedIndex = pm.GetCurrentProfileIndex();
            UpdateSelection();

            // Create stays enabled while a free slot remains. Remove needs two or more profiles,
            // so the last profile cannot be removed from here.
            createProfileButton.interactable = pm.profiles.Length < slots.Length;
            removeProfileButton.interactable = pm.profiles.Length > 1;
        }

        public void UpdateSelection()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].gameObject.activeSelf)
                {
                    slots[i].GetComponentInChildren<UnityEngine.UI.Outline>(true).enabled = (selectedIndex == i);
                    // Both colors share RGB (1, 194/255, 0). Unselected slots get alpha 0.4 and
                    // the selected slot gets alpha 1 along with its Outline.
                    slots[i].GetComponentInChildren<Text>(true).color = (selectedIndex != i) ? new Color(1f,194f/255f, 0,0.4f) : new Color(1f, 194f/255f, 0, 1f);
                }
            }
        }

        public void Update()
        {
            // Only left-button presses are checked. A press that lands on no slot leaves the
            // selection unchanged.
            if(Input.GetMouseButtonDown(0))
            {
                int index = GetSlotIndexUnderCursor();
                if(index > -1)
                {
                    selectedIndex = index;
                    UpdateSelection();
                }
            }
        }

        /// <summary>
        /// Returns the slot index, or -1. Only the topmost raycast hit counts; a hit on a slot's
        /// child such as its Text counts for that slot.
        /// </summary>
        public int GetSlotIndexUnderCursor()
        {
            
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            List<RaycastResult> result = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, result);
            if(result.Count > 0)
            {
                // IsChildOf is also true for the slot itself, so a hit on the slot or on anything
                // below it gives that slot's index. FindIndex returns -1 when no slot matches.
                return Array.FindIndex(slots, slot => result[0].gameObject.transform.IsChildOf(slot)); 
            }
            return -1;
        }

        public void OnCreate()
        {
            SoundManager.GetInstance().PlaySound("assign");
            // Refuses once more than three profiles exist, whatever the slot count that enables
            // createProfileButton.
            if (UserProfileManager.GetInstance().profiles.Length > 3)
            {
                UIMessageWindow.instance.ShowDialog(TR._("ui.message.maxprofilecount"));
            }
            else
                UIProfileCreateWindow.instance.Show();

        }

        public void OnRemove()
        {
            SoundManager.GetInstance().PlaySound("assign");
            // Only a visible slot, which means one holding a profile, can be removed.
            // selectedIndex must lie inside slots.
            if (slots[selectedIndex].gameObject.activeSelf)
            {
                UIPromptWindow.instance.ShowPrompt(TR._("ui.message.suredeleteprofile"), () =>
                {
                    // The lambda reads selectedIndex when OK is pressed. The selected flag is read
                    // before RemoveProfile, because after removal the list has shifted and the
                    // index may point at another profile or past the end.
                    bool isSelected = false;
                    if (UserProfileManager.instance.profiles[selectedIndex].selected)
                    {
                        isSelected = true;
                    }

                    UserProfileManager.instance.RemoveProfile(selectedIndex);

                    if (isSelected)
                    {
                        // Falls back to profiles[0]. The display is refreshed only in this branch,
                        // because only here does the current profile change.
                        UserProfileManager.instance.SelectProfile(UserProfileManager.instance.profiles[0]);
                        RefreshState();
                        UIProfileDisplay.instance.Refresh();
                    }
                    else
                    {
                        RefreshState();
                    }
                    
                    
                }, () =>
                {
                });
            }
        }

        public void OnSelect()
        {
            Debug.Log("On Select!");
            SoundManager.GetInstance().PlaySound("assign");
            UserProfileManager.instance.SelectProfile(UserProfileManager.instance.profiles[selectedIndex]);
            UIProfileDisplay.instance.Refresh();
            UserProfileManager.GetInstance().Save();


            Hide();
        }

    }
}
