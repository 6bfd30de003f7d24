/*
 * Translates a Text component's content through TR._ at Start. The text captured in Awake is kept
 * as the key, so calling Translate again works from the untranslated text and never translates an
 * already translated string.
 */
using UnityEngine;
using uFrame.Kernel;
using UnityEngine.UI;

namespace Game.Components
{
    public class TextTranslated : uFrameComponent
    {
        private string _original;
        private Text text;

        public void Awake()
        {
            text = GetComponent<Text>();
            _original = text.text;
        }


        public void Start()
        {
            Translate();
        }

        public void Translate()
        {
            text.text = TR._(_original);
        }
    }
}
