/*
 * Shows a prompt with a message and runs the caller's OK or Cancel action, then hides. Each
 * ShowPrompt call replaces the stored callbacks, so only the latest prompt's actions run.
 * ShowPromptInGame pushes the "prompt" input context. Hide pops a context whenever the kernel
 * container and InputService resolve.
 */
using Game.Services;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class UIPromptWindow : BaseWindow
    {
        public static UIPromptWindow instance;

        private System.Action okCallback;
        private System.Action cancelCallback;

        public override void Awake()
        {
            instance = this;
            base.Awake();
            this.gameObject.SetActive(false);
        }

        public void ShowPrompt(string text, System.Action okCallback, System.Action cancelCallback)
        {
            this.Show();
            // The message Text is found by the path window/list/Text on every call, so renaming
            // that hierarchy breaks the lookup.
            this.transform.FindChild("window/list/Text").GetComponent<Text>().text = text;
            this.okCallback = okCallback;
            this.cancelCallback = cancelCallback;
        }


        public void ShowPromptInGame(string text, System.Action okCallback, System.Action cancelCallback)
        {
            uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>().Push("prompt");
            ShowPrompt(text, okCallback, cancelCallback);
        }

        public override void Hide()
        {
            base.Hide();
            if (uFrame.Kernel.uFrameKernel.Container != null)
                if (uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>() != null)
                    uFrame.Kernel.uFrameKernel.Container.Resolve<InputService>().Pop();
        }

        public void Ok()
        {
            SoundManager.GetInstance().PlaySound("assign");
            // The callback runs before Hide, so it executes while the prompt is still shown and
            // before the input context is popped.
            okCallback();
            Hide();
        }

        public void Cancel()
        {
            SoundManager.GetInstance().PlaySound("assign");
            cancelCallback();
            Hide();
        }
    }
}
