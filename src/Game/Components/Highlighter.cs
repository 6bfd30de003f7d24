/*
 * Drives the "_Flash" shader value on the child sprite renderers. Hover events set a target level,
 * Update eases the shown level toward it each frame, and SetHighlightAdditionalValue adds an
 * offset on top. If a map entity is present, it decides whether hover may highlight.
 */
using UnityEngine;
using System.Linq;

namespace Game.Components
{
    public class Highlighter : BaseComponent
    {
        private bool isEnabled = true;
        SpriteRenderer[] renderers;
       
        public void Awake()
        {
            // Renderers named "hint" are left out, so they never flash.
            renderers = GetComponentsInChildren<SpriteRenderer>().Where(x=>x.name != "hint").ToArray();
            resourceMapEntity = GetComponent<Game.Classes.ResourceMapEntity>();
        }
 
        private float currentValue = 0;

        private float realValue = 0;

        private float additionalValue;
        
        public void SetHighlight(float val)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // The offset is added and clamped to 0..1; e.g. val 0.2 plus an additional 0.9
                // writes 1.
                renderers[i].material.SetFloat("_Flash", Mathf.Clamp01(val + additionalValue));
            }
            
            // realValue keeps the level without the offset, so SetHighlightAdditionalValue can
            // reapply it on top of the same base.
            realValue = val;
        }
        public void DisableHighlighting()
        {
            // Zeroing the target lets Update fade the current flash out; with isEnabled false,
            // later hover and punch calls do nothing.
            this.currentValue = 0;
            this.isEnabled = false;
        }

        public void SetHighlightAdditionalValue(float val)
        {
            additionalValue = val;
            SetHighlight(realValue);
        }
        private Game.Classes.ResourceMapEntity resourceMapEntity;
        public void OnInputEnter()
        {
            if (isEnabled)
            {
                // Hover highlights when there is no map entity, when it is enabled, or when it is
                // disabled but flagged to raise events anyway.
                if (resourceMapEntity == null 
                    || resourceMapEntity.isEnabled 
                    || (!resourceMapEntity.isEnabled && resourceMapEntity.eventOnDisabled))
                {
                    currentValue = 0.2f;
                }
            }
               
        }

        public void OnInputExit()
        {
            if (isEnabled)
            {
                currentValue = 0f;
            }
        }

        public void PunchHighlight()
        {
            if (isEnabled)
            {
                // Sets the shown level to 0.2 without changing the target level, so Update eases
                // it back toward the hover level as a brief flash.
                SetHighlight(0.2f);
            }
        }

        public void Update()
        {
            if (currentValue != realValue)
            {
                // Each frame closes deltaTime*2 of the remaining gap; e.g. at 60 fps, going from 0
                // toward 0.2 the first step is about 0.0067.
                realValue = Mathf.Lerp(realValue, currentValue, Time.deltaTime * 2);
                SetHighlight(realValue);
            }
        }
    }
}
