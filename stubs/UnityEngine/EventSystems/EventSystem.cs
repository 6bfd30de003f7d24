// Stand-in for UnityEngine.EventSystems (Unity UI): the event system with its pointer raycast over UI graphics.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Each frame it raycasts the mouse position against the UI: active, enabled Graphics with
    /// raycastTarget whose RectTransform holds the point and that no CanvasGroup with blocksRaycasts
    /// off hides. Topmost first: the higher sortingOrder of the outermost Canvas above it, then the
    /// later in hierarchy order (later roots, later siblings, children over parents). It sends
    /// pointer enter/exit as the object under the pointer changes and down/up/click for mouse buttons
    /// 0-2; a handler is looked for on the hit object, then up its parents.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        [NonSerialized] private GameObject hovered;
        [NonSerialized] private GameObject[] pressed = new GameObject[3];

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                systems.Remove(value);
                if (value != null)
                {
                    systems.Insert(0, value);
                }
            }
        }

        private void OnEnable()
        {
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        public bool IsPointerOverGameObject()
        {
            // This raycasts afresh at the mouse position, while Unity asks the input module about
            // the pointer's last raycast.
            return Raycast(Input.mousePosition) != null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Only Graphics are hit and each result carries just its gameObject, while Unity
            // gathers results from every raycaster and fills distance, depth and sorting fields.
            foreach (Graphic graphic in Hits(eventData.position))
            {
                RaycastResult result = new RaycastResult();
                result.gameObject = graphic.gameObject;
                raycastResults.Add(result);
            }
        }

        // HOST-FACING: pointer down, up and click (left button) on target, as if it were under the
        // pointer; handlers are found the same way. False when no down or click handler took it.
        public bool Press(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            PointerEventData data = NewData(target.transform.position, PointerEventData.InputButton.Left);
            GameObject press = PointerDown(target, data);
            PointerUp(press, target, data);
            return press != null;
        }

        private void Update()
        {
            // Only the current event system handles the pointer, as in Unity.
            if (current != this)
            {
                return;
            }
            Vector2 position = Input.mousePosition;
            GameObject hit = Raycast(position);
            PointerEventData data = NewData(position, PointerEventData.InputButton.Left);
            MoveHover(hit, data);
            // No drag, scroll or select events are sent here, though Unity's input module also
            // handles them.
            for (int button = 0; button < pressed.Length; button++)
            {
                data.button = (PointerEventData.InputButton)button;
                if (Input.GetMouseButtonDown(button))
                {
                    pressed[button] = PointerDown(hit, data);
                }
                if (Input.GetMouseButtonUp(button))
                {
                    PointerUp(pressed[button], hit, data);
                    pressed[button] = null;
                }
            }
        }

        private PointerEventData NewData(Vector2 position, PointerEventData.InputButton button)
        {
            PointerEventData data = new PointerEventData(this);
            data.position = position;
            data.button = button;
            return data;
        }

        private GameObject PointerDown(GameObject hit, PointerEventData data)
        {
            if (hit == null)
            {
                return null;
            }
            return ExecuteHierarchy<IPointerDownHandler>(hit, data, (h, d) => h.OnPointerDown(d))
                ?? GetEventHandler<IPointerClickHandler>(hit);
        }

        private void PointerUp(GameObject press, GameObject hit, PointerEventData data)
        {
            if (press == null)
            {
                return;
            }
            Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp(d));
            if (hit != null && GetEventHandler<IPointerClickHandler>(hit) == press)
            {
                Execute<IPointerClickHandler>(press, data, (h, d) => h.OnPointerClick(d));
            }
        }

        /// <summary>Exit for the old object and its parents, enter for the new one and its parents, up to their common parent.</summary>
        private void MoveHover(GameObject hit, PointerEventData data)
        {
            if (hit == hovered)
            {
                return;
            }
            GameObject old = hovered;
            hovered = hit;
            Transform common = null;
            if (old != null && hit != null)
            {
                for (Transform t = hit.transform; t != null && common == null; t = t.parent)
                {
                    if (IsSelfOrParent(t, old.transform))
                    {
                        common = t;
                    }
                }
            }
            if (old != null)
            {
                for (Transform t = old.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit(d));
                }
            }
            if (hit != null)
            {
                for (Transform t = hit.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter(d));
                }
            }
        }

        private static bool IsSelfOrParent(Transform candidate, Transform of)
        {
            for (Transform t = of; t != null; t = t.parent)
            {
                if (t == candidate)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Accepts(object handler)
        {
            Behaviour behaviour = handler as Behaviour;
            return behaviour == null || behaviour.isActiveAndEnabled;
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (T handler in t.GetComponents<T>())
                {
                    if (Accepts(handler))
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static void Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            foreach (T handler in go.GetComponents<T>())
            {
                if (Accepts(handler))
                {
                    call(handler, data);
                }
            }
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            GameObject handlerObject = GetEventHandler<T>(go);
            if (handlerObject != null)
            {
                Execute(handlerObject, data, call);
            }
            return handlerObject;
        }

        private GameObject Raycast(Vector2 point)
        {
            List<Graphic> hits = Hits(point);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        private static List<Graphic> Hits(Vector2 point)
        {
            Dictionary<Transform, int> rootIndex = new Dictionary<Transform, int>();
            foreach (GameObject root in Host.Roots)
            {
                rootIndex[root.transform] = rootIndex.Count;
            }
            List<Graphic> hits = new List<Graphic>();
            Dictionary<Graphic, List<int>> order = new Dictionary<Graphic, List<int>>();
            // Every Graphic is tested, with or without a Canvas and GraphicRaycaster above it, and
            // no alpha hit test or raycast filter is applied as Unity's Graphic.Raycast would.
            foreach (Graphic graphic in FindObjectsOfType<Graphic>())
            {
                RectTransform rect = graphic.rectTransform;
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || rect == null || !rect.Contains(point) || IsHidden(graphic.transform))
                {
                    continue;
                }
                hits.Add(graphic);
                order[graphic] = Order(graphic.transform, rootIndex);
            }
            hits.Sort((a, b) => Compare(order[b], order[a]));
            return hits;
        }

        private static bool IsHidden(Transform transform)
        {
            // This walk climbs past a CanvasGroup with ignoreParentGroups set, where Unity stops
            // looking at groups further up.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Outermost canvas sortingOrder, then root index, then sibling indexes down to the object.</summary>
        private static List<int> Order(Transform transform, Dictionary<Transform, int> rootIndex)
        {
            List<int> key = new List<int>();
            int canvasOrder = 0;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.enabled)
                {
                    canvasOrder = canvas.sortingOrder;
                }
                int index;
                key.Insert(0, t.parent != null ? t.GetSiblingIndex() : (rootIndex.TryGetValue(t, out index) ? index : 0));
            }
            key.Insert(0, canvasOrder);
            return key;
        }

        private static int Compare(List<int> a, List<int> b)
        {
            for (int i = 0; i < a.Count && i < b.Count; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }
    }
}
