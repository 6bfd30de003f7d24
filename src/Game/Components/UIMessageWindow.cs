/*
 * Modal text message reached through a static instance; it starts hidden, and ShowDialog opens it
 * and sets its text.
 */
using Game.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components
{
    public class UIMessageWindow : BaseWindow
    {
        public static UIMessageWindow instance;

        public override void Awake()
        {
            base.Awake();
            // Callers use this instance, so this Awake must run before any ShowDialog.
            instance = this;
            gameObject.SetActive(false);
        }

        public void Ok()
        {
            SoundManager.GetInstance().PlaySound("assign", false);
            Hide();
        }

        public void ShowDialog(string text)
        {
            Show();
            // The window is activated first, then the text is written to the fixed child path
            // "window/list/Text".
            transform.FindChild("window/list/Text").GetComponent<Text>().text = text;

        }
    }
}
