namespace Game
{
    using Game.Components;
    using Game.Services;
    using System.Collections.Generic;
    using uFrame.Kernel;
    using UniRx;
    using UnityEngine;

    public class InputService : SystemServiceMonoBehavior
    {
        private Stack<string> frameStack = new Stack<string>();

        private GameObject currentObject;

        float noInputTimeout = 0;

        public InputService()
        {
        }

        /// <summary>
        /// Called by uFrame after instantiation
        /// </summary>
        public override void Setup()
        {
            base.Setup();
            this.frameStack.Clear();
            // The kernel outlives the scenes: frames a scene left pushed (pre-win, ui-win-panel) go with it.
            OnEvent<SceneLoaderEvent>().Where(x => x.State == SceneState.Unloaded).Subscribe(x => this.frameStack.Clear());
        }

        public string GetCurrentFrame()
        {
            if (this.frameStack.Count > 0)
            {
                return this.frameStack.Peek();
            }

            return null;
        }

        public void Push(string frame)
        {
            this.frameStack.Push(frame);
        }

        public void Pop()
        {
            if (this.frameStack.Count > 0)
                this.frameStack.Pop();
        }
        public bool GetInputDown(string frame = null, eInputType inputType = eInputType.NORMAL)
        {
            return ((frameStack.Count == 0 && frame == null) || (frameStack.Count != 0 && frame == frameStack.Peek())) && Input.GetMouseButtonDown((int)inputType);
        }

        public Vector3 GetPointerPosition()
        {
#if (UNITY_ANDROID || UNITY_IOS || UNITY_WINP8 || UNITY_BLACKBERRY)
#if !UNITY_EDITOR
            if (Input.touchCount != 0)
            {
                Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                touchPos.z = 0;
                return touchPos;
            }
#endif
#endif
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            return pos;
        }

        public void Update()
        {
            if (uFrameKernel.IsKernelLoaded)
            {
                if (GetInputDown())
                {
                    GameObject currentPressObject = GetObjectUnderMouse();
                    if (currentPressObject != null)
                    {
                        InputHitObjectEvent evt = new InputHitObjectEvent();
                        evt.gameObject = currentPressObject;
                        evt.inputType = eInputType.NORMAL;
                        Publish(evt);
                        currentPressObject.SendMessage("OnInputDown", SendMessageOptions.DontRequireReceiver);
                    }

                    noInputTimeout = 0;
                }

                if (GetInputDown(null, eInputType.ALTERNATE))
                {
                    GameObject currentPressObject = GetObjectUnderMouse();
                    if (currentPressObject != null)
                    {
                        InputHitObjectEvent evt = new InputHitObjectEvent();
                        evt.gameObject = currentPressObject;
                        evt.inputType = eInputType.ALTERNATE;
                        Publish(evt);
                        currentPressObject.SendMessage("OnInputDownAlternate", SendMessageOptions.DontRequireReceiver);
                    }

                    noInputTimeout = 0;
                }

                GameObject hitObject = null;
                if (this.frameStack.Count == 0)
                {
                    hitObject = GetObjectUnderMouse();

                }

                if (hitObject != currentObject)
                {
                    if (currentObject != null)
                    {
                        currentObject.SendMessage("OnInputExit", SendMessageOptions.DontRequireReceiver);
                    }

                    currentObject = hitObject;
                    if (currentObject != null)
                    {
                        currentObject.SendMessage("OnInputEnter", SendMessageOptions.DontRequireReceiver);
                    }
                }
                
                if (noInputTimeout < 30 && (noInputTimeout + Time.deltaTime) >= 30 && GetCurrentFrame() == null)
                {
                    AchievementCounterEvent aev = new AchievementCounterEvent();
                    aev.ev = "SLEEP";
                    Publish(aev);
                }

                noInputTimeout += Time.deltaTime;
            }
        }

        public GameObject GetObjectUnder(Vector3 position)
        {
            if (Camera.main != null)
            {
                RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero);
                if (hit.transform != null)
                {
                    ProxyCollider proxy = hit.transform.gameObject.GetComponent<ProxyCollider>();
                    if (proxy != null)
                    {
                        return proxy.parent;
                    }

                    return hit.transform.gameObject;
                }
            }

            return null;
        }

        public GameObject GetObjectUnderMouse()
        {
            if (Camera.main != null)
            {
                if (Input.mousePosition != null)
                {
                    var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero);
                    if (hit.transform != null)
                    {
                        ProxyCollider proxy = hit.transform.gameObject.GetComponent<ProxyCollider>();
                        if (proxy != null)
                        {
                            return proxy.parent;
                        }

                        return hit.transform.gameObject;
                    }
                }
            }

            return null;
        }
    }

}
