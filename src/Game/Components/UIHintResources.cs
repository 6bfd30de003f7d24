/*
 * Fills a row of hint slots, each with an icon and a count, with the resources something costs.
 * When a checked resource is short, its count turns red. For a brother worker type, slot 0 shows
 * that worker and the resources move one slot right. If that worker is missing, a click can point
 * arrows at matching buildings. The managers are resolved lazily from the uFrame container, and
 * their setters allow other instances to be supplied.
 */
using System.Linq;
using Game.Classes;
using Game.Interfaces;
using Game.Services;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    /// <summary>
    /// One slot of the hint row; it takes the first Image and Text found in its children, so the
    /// icon must come before any other Image in the hierarchy.
    /// </summary>
    public class UIHintResourceSlot : MonoBehaviour
    {
        private Image icon;
        private Text text;

        public void Awake()
        {
            icon = GetComponentInChildren<Image>();
            text = GetComponentInChildren<Text>();
        }

        public void SetIcon(string path)
        {
            // Sprites come from SpriteDatabase by path, for example "Icons/SimpleResources/wood".
            icon.sprite = SpriteDatabase.GetSprite(path);
        }

        public void SetText(string text)
        {
            this.text.text = text;
        }

        public void SetTextColor(Color color)
        {
            this.text.color = color;
        }
    }

    public class UIHintResources : MonoBehaviour
    {
        private UIHintResourceSlot[] slots;
        private ResourceManager _resourceManager;
        private WorkerManager _workerManager;
        /// <summary>
        /// Default dark text colour for affordable amounts; red replaces it when a need is not met.
        /// </summary>
        readonly Color normalColor = new Color().RGB(36,9,1);

        public ResourceManager resourceManager
        {
            get
            {
                // Resolved on first use rather than in Awake, so the container only has to be
                // ready when the getter is first read.
                if (_resourceManager == null)
                    _resourceManager = uFrame.Kernel.uFrameKernel.Container.Resolve<ResourceManager>();
                return _resourceManager;
            }
            set { _resourceManager = value; }
        }

        public WorkerManager workerManager
        {
            get
            {
                if (_workerManager == null)
                    _workerManager = uFrame.Kernel.uFrameKernel.Container.Resolve<WorkerManager>();
                return _workerManager;
            }
            set { _workerManager = value; }
        }

        public void Awake()
        {
            slots = GetComponentsInChildren<UIHintResourceSlot>();
        }

        /// <summary>
        /// Slot 0 always shows a count of 1 for the worker. When the worker is missing it turns
        /// red, and a click marks buildings. When the worker is present, a click hides the slot.
        /// </summary>
        private void BrotherHandler(UIHintResourceSlot slot, WorkerEntity.eWorkerType workerType,bool click)
        {
            slot.gameObject.SetActive(true);
            slot.SetText("1");
            slot.SetIcon("Icons/SimpleResources/" + workerType.ToString().ToLower());
            slot.SetTextColor(normalColor);
            if (!workerManager.IsHaveWorker(workerType))
            {
                slot.SetTextColor(Color.red);
                if (click)
                {
                    MarkBuilding(workerType);
                }
            }
            else
            {
                if (click)
                    slot.gameObject.SetActive(false);
            }
        }

        private void MarkBuilding(WorkerEntity.eWorkerType workerType)
        {
            // Matches buildings by substrings in their object names, so renaming building objects
            // changes which ones get an arrow.
            var buildings = FindObjectsOfType<LivingBuilding>();
            foreach (var livingBuilding in buildings)
            {
                if (workerType == WorkerEntity.eWorkerType.SMALLBROTHER)
                {
                    
                    if (livingBuilding.name.Contains("small") && livingBuilding.name.Contains("brother"))
                    {
                        uFrame.Kernel.uFrameKernel.Container.Resolve<HelperService>().ShowArrow(livingBuilding);
                    }
                }
                if (workerType == WorkerEntity.eWorkerType.BIGBROTHER)
                {
                    // For big brothers, only buildings with no worker yet get an arrow.
                    if (livingBuilding.name.Contains("big") && livingBuilding.name.Contains("brother") && livingBuilding.GetWorkerCount() == 0)
                    {
                        uFrame.Kernel.uFrameKernel.Container.Resolve<HelperService>().ShowArrow(livingBuilding);
                    }
                }
            }
        }

        

        public void Setup(Resource[] resources, bool checkResources = false, WorkerEntity.eWorkerType workerType = WorkerEntity.eWorkerType.WORKER, bool click = false)
        {
            // Plain worker case: resource i goes into slot i, unused slots are hidden, and
            // resources beyond the slot count are not shown.
            if (workerType == WorkerEntity.eWorkerType.WORKER)
                for (var i = 0; i < slots.Length; i++)
                {
                    if (i < resources.Length)
                    {
                        slots[i].gameObject.SetActive(true);
                        slots[i].SetText(resources[i].Count.ToString());
                        slots[i].SetIcon("Icons/SimpleResources/" + resources[i].Type.ToString().ToLower());
                        slots[i].SetTextColor(normalColor);
                        if (checkResources)
                        {

                            // Red when the stock is lower than the amount, for example 3 in stock
                            // against 5 needed, or when the amount is negative.
                            var cantAfford = (resourceManager.GetCount(resources[i].Type) < resources[i].Count || resources[i].Count < 0);
                            if (cantAfford)
                                slots[i].SetTextColor(Color.red);
                        }
                    }
                    else
                    {
                        slots[i].gameObject.SetActive(false);
                    }
                }
            else
            {
                // Needs at least one slot, since slot 0 is reserved for the worker.
                BrotherHandler(slots[0], workerType,click);
                for (var i = 1; i < slots.Length; i++)
                {
                    // Slot i shows resource i − 1; with 2 resources, slots 1 and 2 are used and
                    // slots from 3 up are hidden.
                    if (i < resources.Length+1)
                    {
                        
                        slots[i].gameObject.SetActive(true);
                        slots[i].SetText(resources[i-1].Count.ToString());
                        slots[i].SetIcon("Icons/SimpleResources/" + resources[i-1].Type.ToString().ToLower());
                        slots[i].SetTextColor(normalColor);
                        if (checkResources)
                        {

                            var cantAfford = (resourceManager.GetCount(resources[i - 1].Type) < resources[i - 1].Count || resources[i - 1].Count < 0);
                            if (cantAfford)
                                slots[i].SetTextColor(Color.red);
                        }
                    }
                    else
                    {
                        slots[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

}
