/*
 * A briefing window. ShowWithCallback fills in the header, the description and one row per goal,
 * then shows the panel, which fades in over 0.2 seconds and pushes the "ui-briefing" input
 * context. Close hides the panel, pops that context and runs the stored callback once. Show and
 * Hide use the input service resolved in KernelLoaded, so they need it to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using uFrame.Kernel;

namespace Game.Components
{
    public class UIBriefingPanel : BaseWindow
    {
        private InputService inputService;

        public override void Awake()
        {
            base.Awake();
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();
            inputService = uFrameKernel.Container.Resolve<InputService>();

            

            gameObject.SetActive(false);
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            group.alpha = 0;
            // Tweens a value from 0 to 1 over 0.2 seconds, passing each step to an OnAlphaUpdate
            // handler on this object.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", 0.2f));
            group.interactable = true;
            group.blocksRaycasts = true;
            // Each Show pushes a context and each Hide pops one, so every Show must be matched by
            // exactly one Hide to keep the input stack balanced.
            inputService.Push("ui-briefing");
        }

        private System.Action closeCallback;

        public void ShowWithCallback(System.Action callback, string header, string description, string[] goals)
        {
            // Replaces any earlier callback without running it.
            closeCallback = callback;
            // KernelLoaded hid the panel, and Text lookups find nothing on an inactive object.
            gameObject.SetActive(true);
            transform.FindChild("header_image/header_container/header_text").GetComponentInChildren<Text>().text = header;
            transform.FindChild("main_container/container/discription").GetComponentInChildren<Text>().text = description;
            var goalTransform = transform.FindChild("main_container/container/goals");
            for (int i = 0; i < goalTransform.childCount; i++)
            {
                // Rows for the goals given are shown again, since an earlier briefing may have
                // hidden them; rows past the goals are hidden.
                goalTransform.GetChild(i).gameObject.SetActive(i < goals.Length);
                if (i < goals.Length)
                    goalTransform.GetChild(i).GetComponentInChildren<Text>().text = goals[i];
            }
            Show();
        }

        public override void Hide()
        {
            // The fade-in tween is stopped first, so it cannot raise alpha again after it is set
            // to 0. The object itself stays active; only the canvas group is hidden and made
            // non-interactive.
            iTween.Stop(gameObject);
            group.alpha = 0;
            group.interactable = false;
            group.blocksRaycasts = false;
            inputService.Pop();
        }

        public void Close()
        {
            Hide();
            // The callback is cleared after it runs, so a later Close without a new
            // ShowWithCallback does not run it twice.
            if (closeCallback != null)
            {
                closeCallback();
                closeCallback = null;
            }
        }

       
    }
}
