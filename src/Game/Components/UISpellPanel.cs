/*
 * Keeps the spell bar in step with SpellService through uFrame events. Awake subscribes to slot
 * clicks, spell start and stop, point changes, and slot activation, position and visibility
 * events. A click on an AVAILABLE slot publishes StartSpellCmd. A spell start marks the matching
 * slot RUNNING and publishes two FX commands owned by that slot, and a stop publishes StopFxCmd
 * for the same owner. Update copies each spell's progress into its slot's fill. Slots are matched
 * to spells by spellType, which UISpellSlotPositionChange assigns.
 */
using System;
using System.Linq;
using Assets.Game.Components;
using uFrame.Kernel;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class UISpellSlotClickedEvent
    {
        /// <summary>
        /// Used directly as an index into UISpellPanel.slots, so a slot's slotIdx must equal its
        /// position in that array.
        /// </summary>
        public int slotIdx;
    }

    public class UISpellPanelHideEvent
    {
        public bool hide;
    }

    public class UISpellSlotPositionChange
    {
        public int index;
        /// <summary>
        /// On the same 0 to 100 scale as the fill bar; the panel divides it by 100.
        /// </summary>
        public float points;
        public Services.eSpellType type;
    }

    public class UISpellSlotSetActiveEvent
    {
        public int index;
        public bool isActive;
    }

    public class UISpellSloDisableEvent
    {
        public int index;
        public bool isActive;
    }

    public class UISpellPanel : uFrameComponent
    {
        public Image fillImage;
        public UISpellSlot[] slots;

        public Sprite[] OnSprites;
        public Sprite[] OffSprites;

        private Services.SpellService _spellService;
        /// <summary>
        /// Resolved from the kernel container on first read and cached. If resolution returns null,
        /// it is tried again on the next read.
        /// </summary>
        public Services.SpellService spellService
        {
            get
            {
                if (_spellService == null)
                {
                    _spellService = uFrame.Kernel.uFrameKernel.Container.Resolve<Services.SpellService>();
                }
                return _spellService;
            }
        }

        public void Awake()
        {
            this.OnEvent<UISpellSlotClickedEvent>().Subscribe(x =>
            {
                // Clicks on UNAVAILABLE or RUNNING slots are ignored.
                if (slots[x.slotIdx].state == UISpellSlot.eState.AVAILABLE)
                {
                    TryClick(x.slotIdx);
                }
            });
            

            this.OnEvent<Services.OnSpellStartedEvent>().Subscribe(x =>
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i].spellType == x.spellType)
                    {
                        slots[i].SetState(UISpellSlot.eState.RUNNING);
                        // Both FX commands name the slot as their owner, and the StopFxCmd
                        // published on spell stop uses that same owner.
                        Services.PlayFXCmd playFX = new Services.PlayFXCmd();
                        playFX.fxName = "fx-icon";
                        playFX.owner = slots[i];
                        playFX.position = slots[i].transform.GetChild(0).position;
                        playFX.timeout = 0f;
                        Publish(playFX);
                        Services.PlayFXCmd playLoopFX = new Services.PlayFXCmd();
                        playLoopFX.fxName = "fx-icon-loop";
                        playLoopFX.owner = slots[i];
                        playLoopFX.position = slots[i].transform.GetChild(0).position;
                        playLoopFX.timeout = 0f;
                        Publish(playLoopFX);
                    }
                }
            });

            this.OnEvent<Services.OnSpellStoppedEvent>().Subscribe(x =>
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    // A stopped spell returns to AVAILABLE with a full fill if SpellService still
                    // reports it available. Otherwise it becomes UNAVAILABLE with an empty fill.
                    // The FX are stopped in both cases.
                    if (slots[i].spellType == x.spellType && spellService.IsAvailable(x.spellType))
                    {
                        slots[i].SetState(UISpellSlot.eState.AVAILABLE);
                        slots[i].active.fillAmount = 1f;
                        Services.StopFxCmd stopFx = new Services.StopFxCmd();
                        stopFx.owner = slots[i];
                        Publish(stopFx);
                    }
                    else if (slots[i].spellType == x.spellType && !spellService.IsAvailable(x.spellType))
                    {
                        slots[i].SetState(UISpellSlot.eState.UNAVAILABLE);
                        slots[i].active.fillAmount = 0f;
                        Services.StopFxCmd stopFx = new Services.StopFxCmd();
                        stopFx.owner = slots[i];
                        Publish(stopFx);
                    }
                }
            });

            this.OnEvent<Services.SpellPointsChanged>().Subscribe(changed =>
            {
                // Points run from 0 to 100, so 75 points fill the bar to 0.75.
                fillImage.fillAmount = changed.points / 100f;
            });

            this.OnEvent<UISpellSlotSetActiveEvent>().Subscribe(mEvent =>
            {
                if (slots.Length > mEvent.index)
                {
                    // With isActive true, the fill is emptied and the slot is marked UNAVAILABLE
                    // unless it is running. With isActive false, the fill is filled, the slot is
                    // marked AVAILABLE and the ready sound plays. A RUNNING slot keeps its state,
                    // but its fill is still set.
                    slots[mEvent.index].active.fillAmount = mEvent.isActive ? 0f : 1f;
                    if (slots[mEvent.index].state != UISpellSlot.eState.RUNNING)
                    {
                        slots[mEvent.index].SetState(mEvent.isActive ? UISpellSlot.eState.UNAVAILABLE : UISpellSlot.eState.AVAILABLE);

                        if (!mEvent.isActive)
                        {
                            Services.SoundManager.GetInstance().PlaySound("bonus_ready");
                        }
                    }


                    

                }
            });

           

            this.OnEvent<UISpellSlotPositionChange>().Subscribe(change =>
            {
                if (slots.Length > change.index)
                {
                    var points = change.points / 100f;

                    AlignMedal(slots[change.index].GetComponent<RectTransform>(), fillImage.rectTransform.anchoredPosition, fillImage.rectTransform.sizeDelta, points);
                    slots[change.index].spellType = change.type;
                    // Sprites are chosen by name: the spell type's name in lower case plus _off or
                    // _on. Indexing [0] throws when no sprite matches.
                    slots[change.index].inactive.sprite = OffSprites.Where(x => x.name == change.type.ToString().ToLower() + "_off").ToArray()[0];
                    slots[change.index].active.sprite = OnSprites.Where(x => x.name == change.type.ToString().ToLower() + "_on").ToArray()[0];
                    slots[change.index].active.fillAmount = 0f;
                    slots[change.index].UpdateHint();
                }
            });

            this.OnEvent<UISpellSloDisableEvent>().Subscribe(mEvent =>
            {
                slots[mEvent.index].gameObject.SetActive(mEvent.isActive);
            });

            this.OnEvent<UISpellPanelHideEvent>().Subscribe(x =>
            {
                // Hides or shows the parent of the first slot and everything beneath it. slots
                // must not be empty.
                slots[0].transform.parent.gameObject.SetActive(!x.hide);
            });

            fillImage.fillAmount = 0f;
        }

        private void AlignMedal(RectTransform medal, Vector2 anchoredPosition, Vector2 sizeDelta, float progress)
        {
            Vector2 p = medal.anchoredPosition;
            // Example: a bar at anchored x 200 and width 400 with progress 0.5 gives x = -(200 -
            // 400 * 0.5) = 0. The medal's y is kept.
            p.x = -(anchoredPosition.x - sizeDelta.x * progress);

            medal.anchoredPosition = p;
        }

        public void TryClick(int slotIdx)
        {
            Services.StartSpellCmd startSpell = new Services.StartSpellCmd();
            startSpell.spellType = slots[slotIdx].spellType;
            startSpell.index = slotIdx;
            Publish(startSpell);
        }

        public void Update()
        {
            // Skipped until the kernel is loaded, because spellService is resolved from the
            // kernel's container.
            if (uFrame.Kernel.uFrameKernel.IsKernelLoaded)
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    // A negative percent leaves the slot's fill untouched. Values up to 0.05 show
                    // as empty, so 0.03 gives 0 and 0.4 gives 0.4.
                    var percent = spellService.GetRunningSpellPercent(slots[i].spellType);
                    if (percent < 0)
                    {
                        continue;
                    }
                    else
                    {
                        if (percent > 0.05f)
                        {
                            slots[i].active.fillAmount = percent;
                        }
                        else
                        {
                            slots[i].active.fillAmount = 0f;
                        }
                    }

                }
            }
            
        }
    }
}
