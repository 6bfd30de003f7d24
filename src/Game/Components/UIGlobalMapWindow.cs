/*
 * Runs the world-map screen: it keeps the level buttons ordered by number, tracks the single
 * selected button, starts the chosen level and scrolls the map. Start selects the stored latest
 * level, scrolls to it and starts a road animation. That animation is two chained iTween value
 * tweens, a 1.5 s wait followed by a 2 s move from one button to the next. Its end callback
 * selects the next unlocked level. While the animation runs, Update leaves out edge scrolling. At
 * other times, moving the pointer near either screen edge fades in an arrow and scrolls the
 * ScrollRect.
 */
using System;
using System.Linq;
using Assets.Game.Components;
using Game.Classes;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class UIGlobalMapWindow : MonoBehaviour
    {
        /// <summary>
        /// Width of each edge zone as a fraction of the viewport; the left zone is x &lt; 0.1 and
        /// the right zone is x &gt; 0.9.
        /// </summary>
        public const float border_c = 0.1f;

        /// <summary>
        /// Offset from the start button to the next one; onUpdate scales it by the tween value.
        /// </summary>
        private Vector3 movVector = new Vector3();
        /// <summary>
        /// World position where the road marker starts, captured before the move tween.
        /// </summary>
        private Vector3 origVector = new Vector3();

        public float scrollSpeed = 20f;

        public Image arrowLeft;

        public Image arrowRight;

        public ScrollRect scrollRect;

        /// <summary>
        /// Smoothed arrow strengths from the previous frame, carried between Update calls for the
        /// Lerp.
        /// </summary>
        private float oldLeftValue;

        private float oldRightValue;

        private UILevelMapButton[] buttons;

        public Animator NextLevelRoad;

        /// <summary>
        /// True from the start of the road tween until OnMovingEnd; it blocks edge scrolling.
        /// </summary>
        private bool animationRunning = false;

        public void Awake()
        {
            // Assigns level numbers here as well, so the sort on the next line does not depend on
            // whether the buttons' own Awake has run first.
            this.GetComponentsInChildren<UILevelMapButton>().ToList().ForEach(x => { x.levelNum = Int32.Parse(x.name.Replace("level", String.Empty)); });
            // Sorted so that the array index equals the level number when the levels are numbered
            // 0..n-1 with no gaps, which Start relies on.
            buttons = this.GetComponentsInChildren<UILevelMapButton>().OrderBy(x => x.levelNum).ToArray();
        }

        public void Select(UILevelMapButton button)
        {
            // Clears every button before selecting one, so at most one stays selected.
            for (var i = 0; i < buttons.Length; i++)
            {
                buttons[i].Deselect();
            }
            button.Select();
        }

        public void MainMenu()
        {
            if (PreloaderService.instance != null)
            {
                PreloaderService.instance.LoadScene("mainmenu", true);
            }
        }

        private void CreateRoadAnimation(int from)
        {
            // Skips the road when there is no next button or button 1 is locked; it still runs the
            // end-of-road selection and clears the running flag.
            if (from == buttons.Count() - 1 || !buttons[1].isAvalible)
            {
                this.NextLevelRoad.gameObject.SetActive(false);
                animationRunning = false;
                this.CurrentSelection();
                return;
            }
            this.NextLevelRoad.gameObject.transform.position = buttons[from].GetComponent<RectTransform>().position;
            this.NextLevelRoad.gameObject.SetActive(true);
            this.origVector = this.NextLevelRoad.gameObject.transform.position;
            // World-space vector from button `from` to button `from + 1`, which the marker covers
            // over the second tween.
            this.movVector = buttons[from + 1].GetComponent<RectTransform>().position - buttons[from].GetComponent<RectTransform>().position;
            // iTween calls the named methods by string, so renaming onWait, onWaitEnd, onUpdate or
            // OnMovingEnd silently breaks the chain. Ignoring timescale lets the road play while
            // the game is paused.
            iTween.ValueTo(
                gameObject,
                iTween.Hash(
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    1.5f,
                    "ignoretimescale",
                    true,
                    "oncomplete",
                    "onWaitEnd",
                    "onCompleteTarget",
                    gameObject,
                    "easetype",
                    iTween.EaseType.linear,
                    "onupdate",
                    "onWait"
                    )
                );
            animationRunning = true;
        }

        /// <summary>
        /// Does nothing on purpose; the first tween serves only as a 1.5 s delay before onWaitEnd.
        /// </summary>
        private void onWait(float val)
        {
        }

        private void onWaitEnd()
        {
            iTween.ValueTo(
                gameObject,
                iTween.Hash(
                    "from",
                    0f,
                    "to",
                    1f,
                    "time",
                    2f,
                    "ignoretimescale",
                    true,
                    "oncomplete",
                    "OnMovingEnd",
                    "onCompleteTarget",
                    gameObject,
                    "easetype",
                    iTween.EaseType.linear,
                    "onupdate",
                    "onUpdate"
                    )
                );
        }

        private void onUpdate(float val)
        {
            // Linear move: at val 0.5 the marker sits halfway between the two buttons.
            this.NextLevelRoad.gameObject.transform.position = this.origVector + this.movVector * val;
        }

        /// <summary>
        /// Hides the marker and selects a level before the running flag drops, so edge scrolling
        /// resumes only after the selection is made.
        /// </summary>
        private void OnMovingEnd()
        {
            this.NextLevelRoad.gameObject.SetActive(false);
            this.CurrentSelection();
            animationRunning = false;
        }

        private void CurrentSelection()
        {
            
            var profile = UserProfileManager.GetInstance().GetCurrentProfile();
            var latestLevel = profile.GetStorageInt(profile.MODE_PREFIX("latest_level"));
            // Finds the button matching latest_level and selects the next one if it is unlocked,
            // otherwise the latest itself; when latest is the last button, nothing is reselected.
            for (var i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].levelNum == latestLevel)
                {
                    if (i < buttons.Length - 1)
                    {
                        if (buttons[i + 1].isAvalible)
                        {
                            Select(buttons[i + 1]);
                        }
                        else
                        {
                            Select(buttons[i]);
                        }
                    }

                    break;
                }
            }
        }
        public void Start()
        {
            var profile = UserProfileManager.GetInstance().GetCurrentProfile();
            var latestLevel = profile.GetStorageInt(profile.MODE_PREFIX("latest_level"));
            Debug.Log("Autoselect level: " + latestLevel);
            var newElementPosition = Vector3.zero;
            // Indexes by level number, so the stored latest_level must be a valid index.
            this.Select(buttons[latestLevel]);
            // When the next level is still locked, or the latest is the last button, the road is
            // started one level earlier so it ends on the latest level.
            if (latestLevel + 1 >= buttons.Length || !buttons[latestLevel+1].isAvalible)
                latestLevel--;
            // After the decrement, this scrolls to the button after the adjusted index, which is
            // the latest level when the next one is locked.
            if (latestLevel < buttons.Length - 1)
            {
                newElementPosition = buttons[latestLevel + 1].GetComponent<RectTransform>().localPosition;
            }
            else
            {
                newElementPosition = buttons[latestLevel].GetComponent<RectTransform>().localPosition;
            }

            // Maps local x onto the scroll range with the fixed divisor: x = 2048 gives 0.5, and
            // values outside are clamped to 0..1.
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(newElementPosition.x / 4096f);
            this.CreateRoadAnimation(latestLevel);
        }

        public void Play()
        {
            // Starts the first selected button only; with no selection or no PreloaderService
            // nothing happens.
            for (var i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].isSelected)
                {
                    if (PreloaderService.instance != null)
                    {
                        // Levels 0, 7 and 14 open a comics scene instead of their level scene;
                        // every other level loads "level{n}", for example "level3".
                        if (buttons[i].levelNum == 0)
                        {
                            PreloaderService.instance.LoadScene("comics1", true);
                        }
                        else if (buttons[i].levelNum == 7)
                        {
                            PreloaderService.instance.LoadScene("comics2", true);
                        }
                        else if (buttons[i].levelNum == 14)
                        {
                            PreloaderService.instance.LoadScene("comics3", true);
                        }
                        else
                        {
                            PreloaderService.instance.LoadScene(
                                string.Format("level{0}", buttons[i].levelNum),
                                true
                                );
                        }
                    }

                    break;
                }
            }
        }

        public void Update()
        {
            if (animationRunning)
            {
                return;
            }
            // Viewport x runs from 0 at the left edge to 1 at the right.
            var pointerX = Camera.main.ScreenToViewportPoint(Input.mousePosition).x;

            // Converts depth into the zone into 0..1: x = 0.05 gives (0.1 − 0.05) × 10 = 0.5 for
            // the left arrow; the right side works the same from 0.9.
            var leftVal = Mathf.Clamp((border_c - pointerX), 0f, border_c) * 10;
            var rightVal = Mathf.Clamp((pointerX - 0.90f), 0f, border_c) * 10;
            // Rises slowly (factor 2) and falls almost at once (factor 100), so the arrows fade in
            // gently and vanish quickly.
            leftVal = Mathf.Lerp(oldLeftValue, leftVal, Time.deltaTime * ((leftVal < oldLeftValue) ? 100 : 2));
            rightVal = Mathf.Lerp(oldRightValue, rightVal, Time.deltaTime * ((rightVal < oldRightValue) ? 100 : 2));

            // Holding the left button stops edge scrolling, so a drag on the map does not fight
            // it.
            if (Input.GetMouseButton(0)) leftVal = rightVal = 0;

            arrowLeft.color = new Color(1f, 1f, 1f, leftVal);
            arrowRight.color = new Color(1f, 1f, 1f, rightVal);

            // With scrollSpeed 20, strength 0.5 and a 0.016 s frame, the position moves by 0.16;
            // each direction is applied and clamped separately.
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(
                scrollRect.horizontalNormalizedPosition + (Time.deltaTime * scrollSpeed * rightVal)
                );
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(
                scrollRect.horizontalNormalizedPosition - (Time.deltaTime * scrollSpeed * leftVal)
                );
            oldLeftValue = leftVal;
            oldRightValue = rightVal;
        }

        
    }
}
