/*
 * Builds a scrolling credits list from a per-language text file when the object wakes, then
 * scrolls it each frame and loads the next scene at the bottom or on a key press. Close disables
 * the component so the scene loads once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game;
using Game.Services;

namespace WBTitles {
	public class WBTitlePlayer : MonoBehaviour {
		public GameObject blockSource;
		public ScrollRect scrollRect;
		private float runTimeout;
		public float speed = 0.015f;
		public string nextScene = "mainmenu";
		public void Awake() {
			var fileName = "data/translations/{lang}/titles.txt";
			var filePath = PathUtils.GetPath(fileName.Replace ("{lang}",TranslationsDataBase.CheckIfLangAvailable(Application.systemLanguage)));
			var lines = System.IO.File.ReadAllLines(filePath,System.Text.Encoding.UTF8);
		
			foreach (var line in lines) {
				var trimmed = line.Trim ();
				if (!string.IsNullOrEmpty (trimmed)) {
					// A line like "Role: A, B" puts the role on the left and the names on the
					// right, one per line. A line without a colon gets an empty right side.
					var parts = trimmed.Split (':');
					if (parts.Length == 1) {
						parts = new string[] { parts [0], string.Empty };
					}
					parts [0] = parts [0].Trim ();
					parts [1] = parts [1].Trim ();
					var row = GameObject.Instantiate (blockSource);
					row.transform.GetComponent<RectTransform> ().SetParent (blockSource.transform.parent.GetComponent<RectTransform> ());
					row.transform.FindChild ("left").GetComponent<Text> ().text = parts [0];
					var names = parts [1].Split (',');
					for (int i = 0; i < names.Length; i++) {
						names [i] = names [i].Trim ();
					}
					row.transform.FindChild ("right").GetComponent<Text> ().text = string.Join ("\n", names); 
				}
			}
			// The template is hidden only after cloning, so the clones stay active.
			blockSource.SetActive (false);
			scrollRect.verticalNormalizedPosition = 1f;
		}

		public void Update() {
			runTimeout += Time.deltaTime;
			// Key presses are ignored for the first three seconds.
			if (Input.anyKeyDown && runTimeout > 3f) {
				Close ();
			}
			if (scrollRect.verticalNormalizedPosition > 0) {
				scrollRect.verticalNormalizedPosition -= Time.deltaTime * speed;
			}
			if (scrollRect.verticalNormalizedPosition <= 0f && runTimeout > 1f) {
				Close ();
			}
		}
		public void Close() {
			// Both checks in Update can call Close in the same frame, so disabling first turns the
			// second call into a no-op.
			if (enabled) {
				enabled = false;
				if (PreloaderService.instance != null) {
					PreloaderService.instance.LoadScene (nextScene, true);
				}
			}
		}
	}
}
