/*
 * Represents one clickable spell button with fill images, a state and a hover fade. Pointer-down
 * publishes UISpellSlotClickedEvent with slotIdx through the kernel. Hover tweens the alpha of the
 * group CanvasGroup with iTween. UISpellPanel sets spellType and state and decides whether a click
 * starts a spell.
 */
using Assets.Game.Components;
using Assets.Game.Services;
using Game.Components;
using uFrame.Kernel;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Components
{
    public class UISpellSlot : Entity, IPointerDownHandler, IEventSystemHandler, IPointerExitHandler, IPointerEnterHandler
    {
        public Image active;
        public Image inactive;
        public int slotIdx;
        public CanvasGroup group;

        [HideInInspector]
        public Services.eSpellType spellType;
        public eState state;

        public enum eState
        {
            UNAVAILABLE,
            AVAILABLE,
            RUNNING
        }

        public void UpdateHint()
        {
            var text = this.GetComponentInChildren<Text>();
            // The key is built from the enum's integer value, so value 2 gives "ui.bonus2", which
            // TR._ then translates.
            text.text = "ui.bonus" + (int)spellType;
            text.text = TR._(text.text);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The 0.1 s fade ignores time scale, so it still runs when Time.timeScale is 0. iTween
            // calls OnAlphaUpdate by name on each step.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", 0.1f, "ignoretimescale", true));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", "OnAlphaUpdate", "time", 0.1f, "ignoretimescale", true));
        }

        /// <summary>
        /// iTween finds this method through its name string, so renaming it stops the fade without
        /// an error.
        /// </summary>
        void OnAlphaUpdate(float alpha)
        {
            group.alpha = alpha;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // No event is published before the kernel is loaded.
            if (uFrame.Kernel.uFrameKernel.IsKernelLoaded)
            {
                uFrame.Kernel.uFrameKernel.Instance.Publish(new UISpellSlotClickedEvent() { slotIdx = this.slotIdx});
            }
        }

        public void SetState(eState state)
        {
            this.state = state;
        }
    }
}
