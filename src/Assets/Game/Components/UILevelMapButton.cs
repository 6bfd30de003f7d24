/*
 * Builds one level button on the world map from the current profile. In Awake it reads the level
 * number from the object's name, the stored best-star count and the unlock flag, then sets the
 * sprite, the text colour, the label and the visible stars. Clicks go to UIGlobalMapWindow: any
 * click on an unlocked button selects it there, and a second click within half a second also
 * starts the level. Select and Deselect are called only through that window, and while selected
 * the button pulls the shared loop effect onto itself each frame.
 */
using System;
using System.Linq;
using Assets.Game.Services;
using Game.Classes;
using Game.Components;
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.Components
{
    public class UILevelMapButton : MonoBehaviour
    {

        /// <summary>
        /// Set only by Select and Deselect; Update uses it to decide whether this button owns the
        /// "fx-icon-loop" effect.
        /// </summary>
        public bool isSelected;

        public Image[] starImages;

        public Text text;

        public Sprite enableSprite;

        public Sprite disableSprite;

        public int levelNum;

        /* only use this if you need to open some level and dont haven points at prev level*/
        public bool overideIsAvalible;

        private Image buttonImage;

        private Button button;

        public bool isAvalible;

        /// <summary>
        /// Best-star record read once in Awake; it decides how many of the star images are shown.
        /// </summary>
        private int stars;

        public string sceneName;

        /// <summary>
        /// Realtime stamp of the last accepted click, used to spot a double click.
        /// </summary>
        private float lastClickTime;

        /// <summary>
        /// Text colour taken from the prefab before graying, so unlocked buttons keep their
        /// designed colour.
        /// </summary>
        private Color currentColor;

        public void Select()
        {
            isSelected = true;
            if(isAvalible)
                buttonImage.color = new Color(1f, 1f, 1f, 1f);
        }

        public void Deselect()
        {
            // Dims to about 0.78 grey only when unlocked, so locked buttons keep the look that
            // Awake gave them.
            if (isAvalible)
                buttonImage.color = new Color(200 / 255f, 200 / 255f, 200 / 255f);
            isSelected = false;
        }

        public void Awake()
        {
            // The object must be named "level" plus an integer, for example "level5" giving 5; any
            // other name makes Parse throw.
            levelNum = Int32.Parse(name.Replace("level", String.Empty));
            text = GetComponentInChildren<Text>();
            starImages =(GetComponentsInChildren<Image>().Where(x => x.name.StartsWith("star"))).ToArray();
            buttonImage = GetComponent<Image>();
            button = GetComponent<Button>();
            currentColor = text.color;
            var profile = UserProfileManager.GetInstance().GetCurrentProfile();
            stars = profile.GetStorageObject<int>(profile.MODE_PREFIX(ScoreService.GetKeyBestStarsRecord(levelNum)));
            // Unlocked when the profile flag for this level is set, when it is the first level
            // (0), or when the debug open-map switch is on.
            isAvalible =
                profile.GetStorageObject<bool>(profile.MODE_PREFIX(GetLevelKey(levelNum))) ||
                levelNum == 0 ||DebugService.openmap;
            isAvalible = overideIsAvalible || isAvalible;
            buttonImage.sprite = (!isAvalible) ? disableSprite : enableSprite;
            text.color = (!isAvalible) ?Color.grey  : currentColor;
            text.text = (levelNum+1).ToString();


            foreach (var starImage in starImages)
            {
                starImage.enabled = false;
            }

            // Turns on the first `stars` images in child order, so the stored count must not
            // exceed the number of "star" children.
            for (int i = 0; i < stars; i++)
            {
                starImages[i].enabled = true;
            }

            button.onClick.AddListener(() =>
            {
                if (isAvalible)
                {
                    FindObjectOfType<UIGlobalMapWindow>().Select(this);
                    // Uses realtime, so a paused timescale does not block the double click; the
                    // stamp is updated after the check so the next click compares with this one.
                    if (Time.realtimeSinceStartup - lastClickTime < .5f)
                    {
                        FindObjectOfType<UIGlobalMapWindow>().Play();
                    }
                    this.lastClickTime = Time.realtimeSinceStartup;
                }
            });
        }

        public void Update()
        {
            if (isSelected)
            {
                // Looks the effect up by name every frame, so exactly that object name must exist
                // in the scene.
                GameObject.Find("fx-icon-loop").transform.position = GetComponent<RectTransform>().position;
            }
        }

        public static string GetLevelKey(int levelNum)
        {
            // Key for level 3 is "level_3_avalible"; the profile prefixes it per mode through
            // MODE_PREFIX.
            return string.Format("level_{0}_avalible", levelNum);
        }
    }
}
