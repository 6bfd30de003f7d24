/*
 * Fades a window in and out through its CanvasGroup with iTween, unaffected by time scale. Awake
 * starts it non-interactive. Show activates the object, tweens alpha from 0 to 1 over 0.1 s
 * through OnAlphaUpdate, and punches the scale of an optional child named "window". Hide tweens
 * alpha back to 0, and OnCloseComplete then deactivates the object.
 */
using uFrame.Kernel;

using UnityEngine;

namespace Game.Components
{
	public class BaseWindow : uFrame.Kernel.uFrameComponent
	{
		protected CanvasGroup group;
		
		public virtual void Awake()
		{
			group = GetComponent<CanvasGroup>();
			group.interactable = false;
			group.blocksRaycasts = false;
		}
		
		public virtual void Show()
		{
			gameObject.SetActive(true);
			
			group.alpha = 0;
			
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "onupdate", "OnAlphaUpdate", "time", 0.1f, "ignoretimescale", true));

			if (transform.FindChild("window") != null)
				iTween.PunchScale(transform.FindChild("window").gameObject, iTween.Hash("amount", new Vector3(0, 0.02f, 0), "time", 0.5f, "ignoretimescale", true));
			
			group.interactable = true;
			group.blocksRaycasts = true;
		}
		
		public virtual void Hide()
		{	
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "onupdate", "OnAlphaUpdate", "oncomplete", "OnCloseComplete", "time", 0.1f, "ignoretimescale", true));

			// Input is blocked at once, while the fade is still running.
			group.interactable = false;
			group.blocksRaycasts = false;
		}
		
		public void OnCloseComplete()
		{
			gameObject.SetActive(false);
		}
		
		public void OnAlphaUpdate(float value)
		{
			group.alpha = value;
		}			
	}
}
