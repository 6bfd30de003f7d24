/*
 * Lose screen: it hides itself once the kernel loads, fades in when shown, and pushes an input
 * context that Hide pops again. Pressing the "ui-start-panel" input while it is open closes it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class UILosePanel : BaseWindow
    {
        public override void Awake()
        {
            base.Awake();
        }


        private InputService inputService;
        public override void KernelLoaded()
        {
            base.KernelLoaded();
            inputService =uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>();
            

            // Hidden only after the InputService is resolved, so Show and Hide can use it later.
            gameObject.SetActive(false);
        }


        public override void Show()
        {
            

            gameObject.SetActive(true);
            
            group.alpha = 0f;
            // Fades from 0 to 1 over 0.2 s through the OnAlphaUpdate callback, called by name;
            // Show does not call base.Show.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", .2f));
            this.group.interactable = true;
            this.group.blocksRaycasts = true;
           

            // Every Show pushes once and every Hide pops once, so calls must stay paired or the
            // input stack drifts.
            inputService.Push("ui-start-panel");
        }

        public override void Hide()
        {
            base.Hide();
            inputService.Pop();
        }

        public void Update()
        {
            // The null check covers frames before KernelLoaded has set the service.
            if (uFrame.Kernel.uFrameKernel.IsKernelLoaded && inputService != null && inputService.GetInputDown("ui-start-panel"))
            {
                Hide();
            }
        }
    }
}
