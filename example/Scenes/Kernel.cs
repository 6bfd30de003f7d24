/*
 * Builds the gameKernel scene under a single Kernel root. The UI canvas and its HUD come first,
 * then the event system and fireworks, then the kernel, loaders, FSM and services as components on
 * the root. Each service's callback points it at panels or prototypes made by the helpers below.
 * UI pieces are children of UICanvas, and the world prototypes carry a SpriteRenderer on the
 * SpriteUI layer. Components sit on the root in the order Build adds them, with
 * LevelRuleController after every other service.
 */
using System;
using Assets.Game.Components;
using Assets.Game.Services;
using Game;
using Game.Classes;
using Game.Components;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Example.Build;

namespace Example
{
    /// <summary>
    /// The kernel scene (gameKernel): one persistent root `Kernel` holding the kernel, its loaders, the FSM the
    /// services send events to and every service; under it the UI canvas with the level HUD and panels, the event
    /// system, the win fireworks and the pooled prototypes (inactive children, the task marker a prefab).
    /// </summary>
    public static class KernelScene
    {
        /// <summary>
        /// Each name becomes Kernel/fx/&lt;name&gt; with an FXEntity, and FXService.prototypes
        /// keeps this order.
        /// </summary>
        static readonly string[] FxNames = { "fx-repairs", "fx-level-target", "fx-gold-fish", "fx-gold-fish-ui", "fx-blizzard-storm", "fx-resources-fast", "fx-ice-hit", "fx-resources-gold", "fx-icon", "fx-icon-loop" };
        // Played until stopped: the storm for its timeout, the spell effects until their owner stops them; the rest burst once.
        static readonly string[] LoopingFx = { "fx-blizzard-storm", "fx-resources-fast", "fx-icon-loop" };

        public static void Build()
        {
            var kernel = B.Go("Kernel");
            // The canvas is built before any service, because the callbacks below find
            // ui-frame/ui-goals under it and parent their panels to it.
            var ui = Canvas(kernel.transform);
            B.Add<EventSystem>(B.Go("EventSystem", kernel.transform));
            B.Add<ParticleSystem>(B.Go("fx-fireworks-win", kernel.transform));

            // The kernel and its services are added only after the child objects exist.
            kernel.AddComponent<uFrameKernel>();
            kernel.AddComponent<GameSystemLoader>();
            kernel.AddComponent<GameSceneLoader>();
            kernel.AddComponent<PlayMakerFSM>();
            kernel.AddComponent<InputService>();
            kernel.AddComponent<PoolService>();
            kernel.AddComponent<ResourceManager>();
            kernel.AddComponent<WorkerManager>();
            kernel.AddComponent<PathService>();
            kernel.AddComponent<TaskService>();
            kernel.AddComponent<LevelSettingsService>();
            kernel.AddComponent<LevelTimeService>();
            kernel.AddComponent<SpellService>();
            kernel.AddComponent<ScoreService>();
            kernel.AddComponent<StormService>();
            // Kept so TutorialService can be given this same PauseService.
            var pause = kernel.AddComponent<PauseService>();
            // Find is relative to UICanvas; the goal row template is made inside the ui-goals
            // object that Canvas created.
            B.Add<GoalService>(kernel, s => s.original = GoalRow(ui.Find("ui-frame/ui-goals")));
            B.Add<HintService>(kernel, s => s.panel = HintPanel(ui));
            B.Add<DialogueService>(kernel, s => s.tooltip = DialogueTooltip(ui));
            B.Add<AchievementReactionService>(kernel, s => s.rectTransform = AchievementNotice(ui));
            B.Add<FXService>(kernel, s => s.prototypes = Effects(kernel.transform));
            B.Add<FloatResourceVisualizer>(kernel, s =>
            {
                // Both floating labels are made under UICanvas. The resource label gets an extra
                // 24x24 icon Image at x -20, left of its Text at x 10.
                s.resourceOriginal = FloatLabel<FloatResourceEntity>("float-resource", ui);
                B.Image("Image", s.resourceOriginal.transform, "Icons/SimpleResources/wood", -20, 0, 24, 24);
                s.textOriginal = FloatLabel<FloatTextEntity>("float-text", ui);
            });
            B.Add<HelperService>(kernel, s =>
            {
                // The arrow and footstep prototypes are world sprites made as children of Kernel.
                s.arrowOriginal = WorldSprite<Entity>(B.Go("arrow", kernel.transform), "Sprites/UI/arrow");
                s.footstepOriginal = WorldSprite<FootstepEntity>(B.Go("footstep", kernel.transform), "Sprites/UI/footstep");
            });
            // Unlike the other world prototypes, the task marker is made through Host.Prefab
            // rather than as a child of Kernel.
            B.Add<TaskMarkerService>(kernel, s => s.original = WorldSprite<TaskMarkerEntity>(Host.Prefab("task-marker"), "Sprites/UI/task-marker"));
            B.Add<SimplebarService>(kernel, s => s.original = Simplebar(ui));
            B.Add<OutlineHintService>(kernel, s =>
            {
                s.original = WorldSprite<OutlineHintEntity>(B.Go("outline-hint", kernel.transform), "Sprites/UI/outline-available");
                // The available sprite is the one the renderer starts with; the unavailable one is
                // a separate blank sprite.
                s.original.availableSprite = s.original.GetComponent<SpriteRenderer>().sprite;
                s.original.unavailableSprite = B.Sprite("Sprites/UI/outline-unavailable");
            });
            B.Add<TutorialService>(kernel, s =>
            {
                // The full-screen tutorial container holds the backdrop and three arrows, each an
                // Overlay that starts hidden at alpha 0.
                var tutorial = B.Ui("tutorial", ui, 0, 0, 1280, 720);
                s.pauseService = pause;
                s.backImage = Overlay("back", tutorial.transform, 0, 0, 1280, 720);
                s.arrow1 = Overlay("arrow1", tutorial.transform, 0, 280, 80, 80);
                s.arrow2 = Overlay("arrow2", tutorial.transform, 560, 0, 80, 80);
                s.arrow3 = Overlay("arrow3", tutorial.transform, -520, 200, 80, 80);
            });
            // Last service: its Loaded handler opens the briefing once the others have set the level up.
            B.Add<LevelRuleController>(kernel, s =>
            {
                s.uiBriefingPanel = BriefingPanel(ui);
                s.uiStartPanel = StartPanel(ui);
                s.uiWinPanel = WinPanel(ui);
                s.uiLosePanel = LosePanel(ui);
            });
            // Made last, so it is the last child of UICanvas and is drawn over every panel added
            // before it.
            var blackScreen = Overlay("tutorial-black-screen", ui, 0, 0, 1280, 720);
            // The 0.6 alpha only darkens the screen once its CanvasGroup, which starts at 0, is
            // raised.
            blackScreen.color = new Color(0, 0, 0, 0.6f);
            B.Add<TutorialBlackScreen>(blackScreen.gameObject);
        }

        /// <summary>`Kernel/UICanvas` (over the screen, 1280x720 centred at 640,360): the canvas, its scaler and the HUD (spell panel, frame with time panel, goals, level name).</summary>
        static Transform Canvas(Transform kernel)
        {
            var canvas = B.Ui("UICanvas", kernel, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            canvas.AddComponent<LowResolutionFitter>();
            SpellPanel(canvas.transform);
            // ui-frame holds the time panel, goals and level name, and carries both aspect
            // fitters; the spell panel sits directly under the canvas.
            var frame = B.Ui("ui-frame", canvas.transform, 0, 0, 1280, 720);
            frame.AddComponent<AspectRatioFitter>();
            frame.AddComponent<UIAspectRatioRange>();
            TimePanel(frame.transform);
            B.Ui("ui-goals", frame.transform, -500, 250, 260, 120);
            var levelName = B.Text("ui-level-name", frame.transform, string.Empty, -500, 330);
            levelName.raycastTarget = false;
            // The component is given the Text on its own object.
            B.Add<UILevelNameComponent>(levelName.gameObject, c => c.levelName = levelName);
            return canvas.transform;
        }

        /// <summary>`ui-spell-panel`: `spell-bar/fill-bar` (points) and `slots/slot0..2`, each `inactive`, `active` (fill) and `hint/Text`.</summary>
        static void SpellPanel(Transform ui)
        {
            var panel = B.Ui("ui-spell-panel", ui, 0, 320, 600, 60);
            var bar = B.Image("spell-bar", panel.transform, "Sprites/UI/spell-bar", 0, 0, 400, 20);
            var fill = B.Image("fill-bar", bar.transform, "Sprites/UI/spell-bar-fill", 0, 0, 400, 20);
            // The slots parent sits at x -200 and slot i at i*100, so the slots are centred at
            // -200, -100 and 0 in panel coordinates.
            var slotsParent = B.Ui("slots", panel.transform, -200, 0, 400, 60);
            var slots = new UISpellSlot[3];
            for (int i = 0; i < slots.Length; i++)
            {
                var slot = B.Ui("slot" + i, slotsParent.transform, i * 100, 0, 48, 48);
                var inactive = B.Image("inactive", slot.transform, null, 0, 0, 48, 48);
                var active = B.Image("active", slot.transform, null, 0, 0, 48, 48);
                var hint = B.Ui("hint", slot.transform, 0, -50, 160, 30);
                B.Text("Text", hint.transform, string.Empty);
                // Copied per iteration so each slot's callback captures its own number.
                var index = i;
                slots[i] = B.Add<UISpellSlot>(slot, s =>
                {
                    s.slotIdx = index;
                    s.inactive = inactive;
                    s.active = active;
                    // The hint's CanvasGroup starts at alpha 0, so every hint starts invisible.
                    s.group = B.Add<CanvasGroup>(hint, g => g.alpha = 0);
                });
            }
            // One on and one off sprite per enum value in GetValues order, named by the
            // lower-cased member name: a member X gives "x_on" and "x_off".
            var types = (eSpellType[])Enum.GetValues(typeof(eSpellType));
            B.Add<UISpellPanel>(panel, p =>
            {
                p.fillImage = fill;
                p.slots = slots;
                p.OnSprites = Array.ConvertAll(types, t => B.Sprite(t.ToString().ToLower() + "_on"));
                p.OffSprites = Array.ConvertAll(types, t => B.Sprite(t.ToString().ToLower() + "_off"));
            });
        }

        /// <summary>`level-time-panel`: `fill`, medals `bronze|silver|gold` (child 1 `lit` is the lit icon), `freeze` with its particles.</summary>
        static void TimePanel(Transform ui)
        {
            // The panel sits at x 600, is 400 tall, and its fill is offset 200 up.
            var panel = B.Ui("level-time-panel", ui, 600, 0, 40, 400);
            B.Image("fill", panel.transform, "Sprites/UI/time-fill", 0, 200, 30, 400);
            foreach (var medal in new[] { "bronze", "silver", "gold" })
            {
                // All three medals share the position -30,0; back is added before lit, so lit is
                // child 1 and is drawn over back.
                var m = B.Ui(medal, panel.transform, -30, 0, 32, 32);
                B.Image("back", m.transform, "Sprites/UI/medal-off", 0, 0, 32, 32);
                B.Image("lit", m.transform, "Sprites/UI/medal-" + medal, 0, 0, 32, 32);
            }
            // The freeze image covers the whole panel and carries an Animator and two particle
            // children.
            var freeze = B.Image("freeze", panel.transform, "Sprites/UI/time-freeze", 0, 0, 40, 400);
            freeze.gameObject.AddComponent<Animator>();
            B.Add<ParticleSystem>(B.Go("appear_particles", freeze.transform));
            B.Add<ParticleSystem>(B.Go("disappear_particles", freeze.transform));
        }

        /// <summary>A full-screen window: CanvasGroup and the window component; Box adds its `window` child.</summary>
        static T Window<T>(string name, Transform ui) where T : Component
        {
            var panel = B.Ui(name, ui, 0, 0, 1280, 720);
            // The CanvasGroup is added before the window component, so it already exists when that
            // component is attached.
            panel.AddComponent<CanvasGroup>();
            return panel.AddComponent<T>();
        }

        static Transform Box(Component panel)
        {
            // Box makes a 600x400 window image under the panel, which serves as the parent of
            // buttons and texts.
            return B.Image("window", panel.transform, "Sprites/UI/window", 0, 0, 600, 400).transform;
        }

        static Text Label(string name, Transform parent, string key, float x = 0, float y = 0)
        {
            // Unlike Build.Label, this takes a name and position and leaves raycastTarget on.
            var text = B.Text(name, parent, key, x, y);
            text.gameObject.AddComponent<TextTranslated>();
            return text;
        }

        /// <summary>`ui-briefing-panel`: `background`, `header_image/header_container/header_text`,
        /// `main_container/container/discription`, `main_container/container/goals/goal0..2`, `window/close`.</summary>
        static UIBriefingPanel BriefingPanel(Transform ui)
        {
            var panel = Window<UIBriefingPanel>("ui-briefing-panel", ui);
            B.Image("background", panel.transform, "Sprites/UI/briefing-background", 0, 0, 1280, 720);
            var window = Box(panel);
            // The chain is header_image at y 160, then header_container inside it, then
            // header_text inside that.
            var header = B.Ui("header_container", B.Image("header_image", panel.transform, "Sprites/UI/briefing-header", 0, 160, 400, 60).transform, 0, 0, 400, 60);
            B.Text("header_text", header.transform, string.Empty);
            var container = B.Ui("container", B.Ui("main_container", panel.transform, 0, 0, 560, 260).transform, 0, 0, 560, 260);
            B.Text("discription", container.transform, string.Empty, 0, 80, 540, 80);
            var goals = B.Ui("goals", container.transform, 0, -40, 540, 120);
            for (int i = 0; i < 3; i++)
                B.Text("goal" + i, goals.transform, string.Empty, 0, 40 - i * 40, 540, 36);
            // The close button calls the panel's Close, and its caption is a translated Text
            // child.
            Label("Text", B.Button("close", window, panel.Close, 0, -170).transform, "ui.briefing.close");
            return panel;
        }

        static UIStartPanel StartPanel(Transform ui)
        {
            var panel = Window<UIStartPanel>("ui-start-panel", ui);
            Label("Text", Box(panel), "ui.startpanel.text");
            return panel;
        }

        /// <summary>`ui-win-panel`: `black-panel`, `window` with `star0..2`, the time and point texts, `exit` and `restart`.</summary>
        static UIWinPanel WinPanel(Transform ui)
        {
            var panel = Window<UIWinPanel>("ui-win-panel", ui);
            var black = B.Image("black-panel", panel.transform, null, 0, 0, 1280, 720);
            black.color = Color.black;
            // The black panel is opaque, but its own CanvasGroup starts at alpha 0, so it starts
            // invisible.
            black.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            var window = Box(panel);
            Label("header", window, "ui.winpanel.header", 0, 170);
            panel.stars = new Image[3];
            for (int i = 0; i < 3; i++)
                panel.stars[i] = B.Image("star" + i, window, "Sprites/UI/star", -80 + i * 80, 110, 60, 60);
            panel.currentTimeText = B.Text("current-time", window, string.Empty, 0, 50);
            panel.bestTimeText = B.Text("time-points", window, string.Empty, 0, 10);
            panel.bestResourcesText = B.Text("resource-points", window, string.Empty, 0, -30);
            panel.allPointsText = B.Text("all-points", window, string.Empty, 0, -70);
            // Exit and restart sit side by side at x -100 and 100, with translated captions.
            Label("Text", B.Button("exit", window, panel.ExitMap, -100, -160).transform, "ui.winpanel.exit");
            Label("Text", B.Button("restart", window, panel.Restart, 100, -160).transform, "ui.winpanel.restart");
            return panel;
        }

        static UILosePanel LosePanel(Transform ui)
        {
            var panel = Window<UILosePanel>("ui-lose-panel", ui);
            Label("Text", Box(panel), "ui.losepanel.header");
            return panel;
        }

        /// <summary>Goal row template `ui-goals/goal`: `Text` (with `mark-image`), `Image/normal`, `Image/checked`, an Animator.</summary>
        static UIGoalEntity GoalRow(Transform goals)
        {
            // The template row sits at y 40 inside ui-goals.
            var row = B.Ui("goal", goals, 0, 40, 260, 40);
            row.AddComponent<Animator>();
            var text = B.Text("Text", row.transform, string.Empty, 20, 0, 220, 36);
            B.Image("mark-image", text.transform, "Sprites/UI/goal-mark", -100, 0, 16, 16);
            var image = B.Ui("Image", row.transform, -110, 0, 32, 32);
            B.Image("normal", image.transform, "Sprites/UI/goal-normal", 0, 0, 32, 32);
            B.Image("checked", image.transform, "Sprites/UI/goal-checked", 0, 0, 32, 32);
            return row.AddComponent<UIGoalEntity>();
        }

        /// <summary>`hint-panel`: `header`, `description`, `require|produce|willproduce` each with a `Text` caption and `slot0..2`.</summary>
        static GameObject HintPanel(Transform ui)
        {
            var panel = B.Image("hint-panel", ui, "Sprites/UI/hint-back", 0, 0, 240, 200).gameObject;
            // blocksRaycasts off on the group lets the pointer pass through the panel and all its
            // children.
            panel.AddComponent<CanvasGroup>().blocksRaycasts = false;
            B.Text("header", panel.transform, string.Empty, 0, 80, 220, 30);
            B.Text("description", panel.transform, string.Empty, 0, 45, 220, 40);
            var parts = new[] { "require", "produce", "willproduce" };
            for (int p = 0; p < parts.Length; p++)
            {
                // The three parts are stacked at y 5, -35 and -75.
                var part = B.Ui(parts[p], panel.transform, 0, 5 - p * 40, 220, 36);
                B.Text("Text", part.transform, string.Empty, -70, 0, 80, 30);
                for (int i = 0; i < 3; i++)
                {
                    // Slots sit at x 10, 60 and 110, each with an icon on the left and a count on
                    // the right.
                    var slot = B.Ui("slot" + i, part.transform, 10 + i * 50, 0, 48, 30);
                    B.Image("icon", slot.transform, null, -10, 0, 24, 24);
                    B.Text("count", slot.transform, string.Empty, 12, 0, 24, 24);
                    // Each slot component is added after its icon and count exist, and each part's
                    // UIHintResources after its three slots.
                    slot.AddComponent<UIHintResourceSlot>();
                }
                part.AddComponent<UIHintResources>();
            }
            return panel;
        }

        static UIDialogueTooltip DialogueTooltip(Transform ui)
        {
            var tooltip = B.Ui("dialogue-tooltip", ui, 0, -240, 700, 160);
            // The speaker icon sits on the left at -280; the text sits on a 560-wide back image to
            // its right.
            B.Image("Image", B.Ui("icon", tooltip.transform, -280, 0, 120, 120).transform, null, 0, 0, 120, 120);
            B.Text("Text", B.Image("back", tooltip.transform, "Sprites/UI/dialogue-back", 60, 0, 560, 140).transform, string.Empty, 0, 0, 540, 120);
            return tooltip.AddComponent<UIDialogueTooltip>();
        }

        /// <summary>`achievement-panel` (icon `Image`, name `Text`): anchored and pivoted at the bottom centre, so the
        /// service's y 0 shows it and -300 hides it below the screen; it never takes the pointer.</summary>
        static RectTransform AchievementNotice(Transform ui)
        {
            var notice = B.Image("achievement-panel", ui, "Sprites/UI/achievement-back", 0, -300, 360, 80);
            notice.rectTransform.anchorMin = notice.rectTransform.anchorMax = notice.rectTransform.pivot = new Vector2(0.5f, 0);
            notice.raycastTarget = false;
            // The icon and the name are also not raycast targets, so no part of the notice catches
            // the pointer.
            B.Image("Image", notice.transform, null, -140, 40, 64, 64).raycastTarget = false;
            B.Text("Text", notice.transform, string.Empty, 40, 40, 260, 60).raycastTarget = false;
            return notice.rectTransform;
        }

        /// <summary>`Kernel/fx/&lt;fx name&gt;`: an FXEntity with a `particles` child per effect name the code plays;
        /// a burst lasts one second.</summary>
        static FXEntity[] Effects(Transform kernel)
        {
            var parent = B.Go("fx", kernel);
            // ConvertAll keeps the FxNames order.
            return Array.ConvertAll(FxNames, name =>
            {
                var fx = B.Go(name, parent.transform);
                B.Add<ParticleSystem>(B.Go("particles", fx.transform), p =>
                {
                    var main = p.main;
                    // Only names listed in LoopingFx loop; every effect has a duration of 1 s.
                    main.loop = Array.IndexOf(LoopingFx, name) >= 0;
                    main.duration = 1;
                });
                return fx.AddComponent<FXEntity>();
            });
        }

        static T FloatLabel<T>(string name, Transform ui) where T : Entity
        {
            var label = B.Ui(name, ui, 0, 0, 80, 30);
            // The label's group lets the pointer pass through the label and its Text.
            label.AddComponent<CanvasGroup>().blocksRaycasts = false;
            B.Text("Text", label.transform, string.Empty, 10, 0, 50, 30);
            return label.AddComponent<T>();
        }

        static T WorldSprite<T>(GameObject go, string sprite) where T : Entity
        {
            // All world sprite prototypes use the SpriteUI sorting layer.
            B.Renderer(go, sprite, "SpriteUI");
            return go.AddComponent<T>();
        }

        static SimplebarEntity Simplebar(Transform ui)
        {
            var bar = B.Image("simplebar", ui, "Sprites/UI/simplebar-back", 0, 0, 60, 10);
            // Neither the background nor the fill catches the pointer.
            bar.raycastTarget = false;
            var fill = B.Image("fill", bar.transform, "Sprites/UI/simplebar-fill", 0, 0, 60, 10);
            fill.raycastTarget = false;
            return B.Add<SimplebarEntity>(bar.gameObject, s => s.fill = fill);
        }

        /// <summary>A screen overlay image that never takes the pointer, hidden through its CanvasGroup.</summary>
        static Image Overlay(string name, Transform parent, float x, float y, float width, float height)
        {
            var image = B.Image(name, parent, "Sprites/UI/" + name, x, y, width, height);
            // The sprite name is "Sprites/UI/" plus the object's name.
            image.raycastTarget = false;
            // Alpha 0 hides the overlay while its Image stays enabled, so Show still reports it as
            // active and not disabled.
            image.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            return image;
        }
    }
}
