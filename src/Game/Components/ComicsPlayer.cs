/*
 * Plays a slideshow of sprites with translated captions. A slide advances when its delay passes or
 * on a click, and after the last slide the player loads nextScene through PreloaderService. The
 * sprites, texts, delays and useScaleAnimation arrays are indexed together by currentIndex, so
 * each must be at least as long as sprites.
 */
using UnityEngine;

using UnityEngine.UI;

using Game.Services;

namespace Game.Components
{
	public class ComicsPlayer : MonoBehaviour
	{
		public string nextScene;
		public Sprite[] sprites;
		public float[] delays;
		public string[] texts;
		public bool[] useScaleAnimation;

		public Image container;
		public Text text;

		public float timeout = 0;

		public int currentIndex = 0;
		private bool isPlaying = true;

		public void Awake()
		{
			// The language is chosen before the first caption is translated.
			TranslationsDataBase.SelectLanguage(TranslationsDataBase.CheckIfLangAvailable(Application.systemLanguage));
			
			container.sprite = sprites[0];
			text.text = TR._(texts[0]);
			timeout = 0;
		}

		public void Update()
		{
			if (!isPlaying)
			{
				return;
			}
			
			if (Input.GetMouseButtonDown(0) && timeout > 0.5f)
			{
				// A click after 0.5 s sets the timer to 10, which passes any delay under 10 s, so
				// the slide advances on the same frame.
				timeout = 10;
			}

			if (timeout > delays[currentIndex])
			{
				Next();
			}

			if (useScaleAnimation[currentIndex])
			{
				// The slow zoom eases toward 1.02 and is reset to 1 by Next.
				container.transform.localScale = Vector3.Lerp(container.transform.localScale, Vector3.one * 1.02f, Time.deltaTime / 5);
			}

			timeout += Time.deltaTime;
		}

		public void Next()
		{
			if (currentIndex < sprites.Length - 1)
			{
				currentIndex++;

				container.sprite = sprites[currentIndex];
				text.text = TR._(texts[currentIndex]);

				container.transform.localScale = Vector3.one;

				timeout = 0;
			}
			else
			{
				// Playback stops for good; with no PreloaderService, the last slide stays on
				// screen.
				isPlaying = false;
				
				if (PreloaderService.instance != null)
				{
					PreloaderService.instance.LoadScene(nextScene, true);
				}
			}
		}
	}
}
