/*
 * Builds the main menu into the open scene: the sound manager asset, a menu canvas, the menu music
 * and a MainMenuController whose methods the six menu buttons call. After that come the profile
 * display and the windows. Each window is made by Window, which puts a CanvasGroup, a `window`
 * image child and the window component T on one object. Every button, list and input field of a
 * window is then placed under that `window` child, which Labelled, TextList and the window
 * builders look up by name, so Window must run before any of them. Windows created later are later
 * siblings on the canvas, so uGUI draws them over earlier ones; the prompt and message windows are
 * made last.
 */
using Game;
using Game.Classes;
using Game.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The main menu: its buttons, the profile display and the windows (profile create/select, prompt, message,
    /// mode, options, achievements), each window a CanvasGroup with a `window` child, buttons wired as in the editor.
    /// </summary>
    public static class MainMenuScene
    {
        /// <summary>
        /// The number of profile rows (`profile0..4`) built into the profile select list.
        /// </summary>
        public const int ProfileSlots = 5;

        public static void Build()
        {
            InitScene.SoundManagerAsset();
            var canvas = B.MenuCanvas();
            B.Add<MusicPlaylist>(B.Go("Music"), m => m.tracks = new[] { "music_menu" });
            // The controller has to exist before the buttons, because each button's click is bound
            // to one of its methods.
            var menu = B.Add<MainMenuController>(B.Go("MainMenuController"), c => c.levelName = "map");

            var buttons = B.Ui("menu", canvas.transform);
            // The y values step down by 50, from 200 to -50, so the six buttons stack from top to
            // bottom in this order.
            MenuButton(buttons.transform, "play", 200, menu.LoadLevel);
            MenuButton(buttons.transform, "options", 150, menu.Options);
            MenuButton(buttons.transform, "credits", 100, menu.Credits);
            MenuButton(buttons.transform, "difficulty", 50, menu.Difficulty);
            MenuButton(buttons.transform, "achievements", 0, menu.Achievements);
            MenuButton(buttons.transform, "exit", -50, menu.Exit);

            var display = B.Ui("profile-display", canvas.transform, -500, 320, 200, 40);
            display.AddComponent<CanvasGroup>();
            // The display component is looked up by its full type name in the same assembly as
            // UIProfileSelectWindow and added by Type, not as a generic.
            display.AddComponent(typeof(UIProfileSelectWindow).Assembly.GetType("Game.Components.UIProfileDisplay"));
            B.Text("name", display.transform, string.Empty, -40, 0, 120, 30);
            // SendMessage calls a method named SelectProfile on the components of the display
            // object, so the button reaches the display without a typed reference.
            B.Button("change", display.transform, () => display.SendMessage("SelectProfile"), 70, 0, 60, 30);

            ProfileSelectWindow(canvas.transform);
            ProfileCreateWindow(canvas.transform);
            ModeWindow(canvas.transform);
            OptionsWindow(canvas.transform);
            AchievementsWindow(canvas.transform);
            var prompt = Window<UIPromptWindow>(canvas.transform, "prompt-window");
            TextList(prompt.transform);
            Labelled(prompt.transform, "ok", -60, -100, prompt.Ok);
            Labelled(prompt.transform, "cancel", 60, -100, prompt.Cancel);
            var message = Window<UIMessageWindow>(canvas.transform, "message-window");
            TextList(message.transform);
            Labelled(message.transform, "ok", 0, -100, message.Ok);
        }

        static void ProfileSelectWindow(Transform canvas)
        {
            var w = Window<UIProfileSelectWindow>(canvas, "profile-select-window");
            // `list` holds the slot rows; it is handed to the window as listTransform.
            var list = B.Ui("list", w.transform.Find("window"), 0, 60, 300, 250);
            for (int i = 0; i < ProfileSlots; i++)
            {
                // Row centres are at y = 100 - 50*i: 100, 50, 0, -50 and -100 for five slots. With
                // a height of 40 this leaves a gap of 10 between rows.
                var slot = B.Image("profile" + i, list.transform, null, 0, 100 - 50 * i, 300, 40).gameObject;
                slot.AddComponent<Outline>();
                B.Text("Text", slot.transform, string.Empty, 0, 0, 280, 30);
            }
            // Create, remove and select are kept on the window; the close button is only wired to
            // Hide.
            w.listTransform = list.transform;
            w.createProfileButton = Labelled(w.transform, "create", -180, -130, w.OnCreate);
            w.removeProfileButton = Labelled(w.transform, "remove", -60, -130, w.OnRemove);
            w.selectProfileButton = Labelled(w.transform, "select", 60, -130, w.OnSelect);
            Labelled(w.transform, "close", 180, -130, w.Hide);
        }

        static void ProfileCreateWindow(Transform canvas)
        {
            var w = Window<UIProfileCreateWindow>(canvas, "profile-create-window");
            var input = B.Ui("name-input", w.transform.Find("window"), 0, 40, 300, 40);
            input.AddComponent<Image>();
            input.AddComponent<InputField>();
            // The placeholder shows the translation key, and TextTranslated is added to its
            // object.
            w.placeholder = B.Text("placeholder", input.transform, "ui.profile.entername", 0, 0, 280, 30).gameObject;
            w.placeholder.AddComponent<TextTranslated>();
            Labelled(w.transform, "create", -60, -100, w.Create);
            w.CancelButton = Labelled(w.transform, "cancel", 60, -100, w.Hide).gameObject;
        }

        static void ModeWindow(Transform canvas)
        {
            var w = Window<UIModeSelectWindow>(canvas, "mode-window");
            var window = w.transform.Find("window");
            // Relax starts on and challenge starts off.
            w.relaxedToggle = B.Toggle("relax", window, true, -80, 40);
            B.Label(w.relaxedToggle.transform, "ui.mode.relax");
            w.challengeToggle = B.Toggle("challenge", window, false, 80, 40);
            B.Label(w.challengeToggle.transform, "ui.mode.challenge");
            Labelled(w.transform, "select", 0, -100, w.Select);
        }

        static void OptionsWindow(Transform canvas)
        {
            var w = Window<UIOptionsWindow>(canvas, "options-window");
            var window = w.transform.Find("window");
            // The two volume sliders sit at y 120 and 70. The four option toggles share y 10 and
            // sit 100 apart, from x -150 to 150.
            w.musicSlider = Slider(window, "music", 120);
            w.sfxSlider = Slider(window, "sfx", 70);
            w.soundToggle = Option(window, "sound", true, -150);
            w.fullscreenToggle = Option(window, "fullscreen", true, -50);
            w.tutorialToggle = Option(window, "tutorial", true, 50);
            w.systemCursorToggle = Option(window, "systemcursor", false, 150);
            Labelled(w.transform, "apply", -60, -100, w.Apply);
            Labelled(w.transform, "discard", 60, -100, w.Discard);
        }

        static SoundSlider Slider(Transform parent, string name, float y)
        {
            var go = B.Ui(name + "-volume", parent, 0, y, 300, 30);
            go.AddComponent<Image>();
            B.Label(go.transform, "ui.options." + name);
            return B.Add<SoundSlider>(go, s =>
            {
                // The volume runs from 0 to 100 in whole steps. OnPointerUpCallback gets a new,
                // empty UnityEvent so it is not left null.
                s.maxValue = 100;
                s.wholeNumbers = true;
                s.OnPointerUpCallback = new UnityEvent();
            });
        }

        static Toggle Option(Transform parent, string name, bool isOn, float x)
        {
            var toggle = B.Toggle(name + "-option", parent, isOn, x, 10);
            B.Label(toggle.transform, "ui.options." + name);
            return toggle;
        }

        static void AchievementsWindow(Transform canvas)
        {
            var w = Window<UIAchievementsWindow>(canvas, "achievements-window");
            // One display row (background, icon, name) per achievement of the table, top down.
            int rows = ConfigDatabase.GetProjectInstance().GetTable("achievements").GetSectionNames().Length;
            // The content is 40 per row high and is centred at 170 - 20*rows. Taking positions as
            // centres, its top edge stays at 170 for any count; for example, 3 rows give y 110 and
            // height 120, so the content spans 50 to 170.
            var content = B.Ui("content", w.transform.Find("window"), 0, 170 - 20 * rows, 400, 40 * rows);
            for (int i = 0; i < rows; i++)
            {
                // Row centres are 20*rows - 20 - 40*i inside the content; 3 rows give 40, 0 and
                // -40. Rows are 36 high, which leaves a gap of 4.
                var row = B.Image("row" + i, content.transform, null, 0, 20 * rows - 20 - 40 * i, 400, 36);
                // The row, icon and name do not take raycasts, so the rows never catch the
                // pointer.
                row.raycastTarget = false;
                B.Image("icon", row.transform, null, -170, 0, 32, 32).raycastTarget = false;
                B.Text("name", row.transform, string.Empty, 30, 0, 300, 30).raycastTarget = false;
            }
            w.contentTransform = content.transform;
            Labelled(w.transform, "close", 0, -160, w.Hide);
        }

        /// <summary>A window object (CanvasGroup and T) with its `window` child, centred on the screen.</summary>
        static T Window<T>(Transform canvas, string name) where T : BaseWindow
        {
            // Window objects are 600 by 400 at (0, 0). The `window` image uses the sprite path
            // Windows/<name>.
            var go = B.Ui(name, canvas, 0, 0, 600, 400);
            go.AddComponent<CanvasGroup>();
            B.Image("window", go.transform, "Windows/" + name, 0, 0, 600, 400);
            // T is added last, so the CanvasGroup and the `window` child already exist when
            // AddComponent runs its Awake.
            return go.AddComponent<T>();
        }

        static void TextList(Transform window)
        {
            // A 500 by 200 `list` under `window` holding one empty Text named `Text`; the prompt
            // and message windows use it.
            B.Text("Text", B.Ui("list", window.Find("window"), 0, 40, 500, 200).transform, string.Empty, 0, 0, 500, 200);
        }

        static void MenuButton(Transform parent, string name, float y, UnityAction onClick)
        {
            // The label is keyed ui.mainmenu.<name>; the buttons are 200 by 40.
            B.Label(B.Button(name, parent, onClick, 0, y, 200, 40).transform, "ui.mainmenu." + name);
        }

        /// <summary>A button under the window's `window` child, labelled with the translation key ui.button.&lt;name&gt;.</summary>
        static Button Labelled(Transform window, string name, float x, float y, UnityAction onClick)
        {
            // The window object is passed in and its `window` child is found here, so that child
            // must already exist. Buttons are 110 by 40.
            var button = B.Button(name, window.Find("window"), onClick, x, y, 110, 40);
            B.Label(button.transform, "ui.button." + name);
            return button;
        }
    }
}
