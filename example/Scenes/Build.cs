/*
 * Builds scene objects in code rather than from scene files. Go makes a plain named GameObject at
 * a local position, and Ui makes a RectTransform object with a size and an anchored position.
 * Text, Image, Button, Toggle and Label layer one component over Ui, while Renderer and Collider
 * add to an existing object. Add attaches a component and runs an optional callback on it as soon
 * as AddComponent returns, which is how the scene builders fill a component's fields. Sprites are
 * blank ones identified only by name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small helpers the scene builders use to make objects the way an editor would: named objects, UI rectangles,
    /// and components whose inspector fields are set before Awake runs.
    /// </summary>
    public static class Build
    {
        /// <summary>A menu-side scene's root (MenuScene, which brings the kernel) and its full-screen Canvas.</summary>
        public static GameObject MenuCanvas()
        {
            // The MenuScene object and the Canvas are separate roots; the Canvas is not a child of
            // MenuScene.
            Add<Game.MenuScene>(Go("MenuScene"));
            var canvas = Ui("Canvas", null, 640, 360, 1280, 720);
            canvas.AddComponent<Canvas>();
            return canvas;
        }

        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // worldPositionStays is false, so the local position set next is measured from the
            // parent.
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A UI object: a RectTransform of the given size centred at (x, y) in its parent.</summary>
        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 30)
        {
            // The RectTransform is requested at construction, so the cast below always holds.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.SetParent(parent, false);
            var rect = (RectTransform)go.transform;
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return go;
        }

        public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0, float width = 200, float height = 30)
        {
            var t = Ui(name, parent, x, y, width, height).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, string sprite = null, float x = 0, float y = 0, float width = 50, float height = 50)
        {
            var image = Ui(name, parent, x, y, width, height).AddComponent<Image>();
            // A null sprite name leaves the image without a sprite, which Show prints as "none".
            if (sprite != null)
                image.sprite = UnityEngine.Sprite.CreateBlank(sprite);
            return image;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0, float width = 120, float height = 40)
        {
            var go = Ui(name, parent, x, y, width, height);
            // The Image serves as the button's visible graphic.
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            // A null onClick leaves the button with no listener.
            if (onClick != null)
                button.onClick.AddListener(onClick);
            return button;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn, float x = 0, float y = 0)
        {
            var go = Ui(name, parent, x, y, 40, 40);
            go.AddComponent<Image>();
            var toggle = go.AddComponent<Toggle>();
            // isOn is set after the component exists, so the toggle starts in the requested state.
            toggle.isOn = isOn;
            return toggle;
        }

        public static T Add<T>(GameObject go, Action<T> inspector = null) where T : Component
        {
            var component = go.AddComponent<T>();
            // The callback runs before Add returns, so later lines in the builder already see the
            // filled fields.
            if (inspector != null)
                inspector(component);
            return component;
        }

        /// <summary>A label child whose text is a translation key (TextTranslated), not a raycast target.</summary>
        public static Text Label(Transform parent, string key, float width = 100)
        {
            var text = Text("label", parent, key, 0, 0, width, 30);
            // With raycastTarget off, the label never catches the pointer, and clicks reach the
            // button graphic beneath it.
            text.raycastTarget = false;
            text.gameObject.AddComponent<Game.Components.TextTranslated>();
            return text;
        }

        public static Sprite Sprite(string name)
        {
            return UnityEngine.Sprite.CreateBlank(name);
        }

        public static SpriteRenderer Renderer(GameObject go, string sprite, string layer = "Default")
        {
            var renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite(sprite);
            // When no layer is given, the sprite stays on the "Default" sorting layer.
            renderer.sortingLayerName = layer;
            return renderer;
        }

        public static BoxCollider2D Collider(GameObject go, float width = 1, float height = 1)
        {
            var collider = go.AddComponent<BoxCollider2D>();
            // The size is in local units; PointAt aims at the centre of this collider's bounds.
            collider.size = new Vector2(width, height);
            return collider;
        }
    }
}
