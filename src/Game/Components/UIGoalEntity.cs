/*
 * Shows one level goal in the HUD and passes pointer hover and clicks on to it. UpdateState
 * refreshes the description and, on the first call that finds the goal complete, plays a
 * completion effect; later calls only keep the Animator flag set. While the pointer is over the
 * entry, a Timer calls the goal's highlight tick, and a click during hover adds an immediate tick.
 */
using Game.Classes.Goals;
using Game.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Game.Components
{
    public class UIGoalEntity : Entity,IPointerDownHandler,IPointerExitHandler,IPointerEnterHandler
    {
        /// <summary>
        /// Must be assigned before UpdateState or any pointer event, since every one of them calls
        /// into it.
        /// </summary>
        public BaseGoal goal;
        /// <summary>
        /// Ticked only while highlighted; each time Tick returns true the goal gets a highlight
        /// tick.
        /// </summary>
        Timer highlightTimer = new Timer(1, -1);
        private Text header;
        private Image normal;
        private Image check;
        private Image mark;
        private bool isHighlight;
        private RectTransform rectTransform;

        public override void Awake()
        {
            base.Awake();
            // Child paths are fixed; a missing "Text", "Image/normal", "Image/checked" or
            // "Text/mark-image" child makes Awake throw.
            header =this.transform.FindChild("Text").GetComponent<Text>();
            normal = this.transform.FindChild("Image/normal").GetComponent<Image>();
            check = this.transform.FindChild("Image/checked").GetComponent<Image>();
            mark = this.transform.FindChild("Text/mark-image").GetComponent<Image>();
            this.rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Keeps the completion effect to one play, even though UpdateState can be called many
        /// times after completion.
        /// </summary>
        bool isAlreadyCompleted = false;

        public void UpdateState()
        {
            header.text = goal.GetDescription();
            if (goal.IsComplete())
            {
                var anim = GetComponent<Animator>();
                anim.SetBool("isComplete",true);
                if (!isAlreadyCompleted)
                {
                    var playFxCmd = new PlayFXCmd();
                    playFxCmd.fxName = "fx-level-target";
                    // Spawns the effect at the unchecked icon's world position.
                    playFxCmd.position = normal.transform.position;
                    this.Publish(playFxCmd);
                    
                }
                isAlreadyCompleted = true;
            }
        }

        public void Update()
        {
            // Forces scale back to one every frame, undoing any scale change made by a layout or
            // animation.
            this.rectTransform.localScale = Vector3.one;
            if (isHighlight)
            {
                if (highlightTimer.Tick())
                    goal.OnHighlightTick();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isHighlight = true;
            goal.OnHighlightStart();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHighlight = false;
            goal.OnHighlightStop();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A click counts as a tick only while the pointer is over the entry.
            if (isHighlight)
            {
                goal.OnHighlightTick();
            }
        }

        
    }
}
