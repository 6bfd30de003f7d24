/*
 * Shows a start prompt that fades in, pulses while waiting, and starts the level on input. Show
 * pushes the "ui-start-panel" input context and tweens alpha in. OnShowComplete then lets Update
 * pulse the alpha. When that context's input fires, Hide pops the context and LevelGameStart is
 * published. InputService is resolved in KernelLoaded, and Show, Hide and Update rely on it.
 */
using Game.Services;
using System.Linq;
using UnityEngine;

namespace Game.Components
{
    public class UIStartPanel : BaseWindow
    {
        private InputService inputService;

        private bool isShowing = false;
        private float showTime = 0;

        public override void Awake()
        {
            base.Awake();
        }

        public override void KernelLoaded()
        {
            base.KernelLoaded();

            inputService = uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
            this.gameObject.SetActive(false);
        }

        public override void Show()
        {
            isShowing = false;
            this.gameObject.SetActive(true);
            this.group.alpha = 0f;
            // When the 0.2 s fade ends, iTween calls OnShowComplete by name. Until then isShowing
            // stays false, so the pulse does not overwrite the alpha the tween sets.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", 0.2f, "oncomplete", "OnShowComplete"));
            this.group.interactable = true;
            this.group.blocksRaycasts = true;
            inputService.Push("ui-start-panel");
        }

        public void OnShowComplete()
        {
            isShowing = true;
            // Starting at PI/2 makes sin equal 1, which matches the faded-in alpha. |sin| then
            // reaches 0 after another PI/2 seconds and repeats every PI seconds.
            showTime = Mathf.PI / 2;
        }

        public override void Hide()
        {
            iTween.Stop(gameObject);
            this.group.alpha = 0f;
            this.group.interactable = false;
            this.group.blocksRaycasts = false;
            inputService.Pop();
        }

        public void Update()
        {
            if (uFrame.Kernel.uFrameKernel.IsKernelLoaded)
            {
                // Hide sets interactable to false, which stops both the pulse and the input
                // polling.
                if (isShowing && this.group.interactable)
                {
                    showTime += Time.deltaTime;
                    group.alpha = Mathf.Abs(Mathf.Sin(showTime));
                }

                if (this.group.interactable && inputService.GetInputDown("ui-start-panel"))
                {
                    Hide();
                    Publish(new LevelGameStart());


                }
            }
        }
    }
}
