using UnityEngine;
using UnityEngine.UI;
using System;
using Game;
using Game.Services;

namespace WBTitles {
	/// <summary>
	/// Builds the credits rows once in Awake from a text file, then scrolls them from top to bottom
	/// and loads nextScene when the end is reached or a key is pressed.
	/// </summary>
	public class WBTitlePlayer : MonoBehaviour {
		public GameObject blockSource;
		public ScrollRect scrollRect;
		private float runTimeout;
		public float speed = 0.015f;
		public string nextScene = "mainmenu";
		public void Awake() {
			var fileName = "data/translations/{lang}/titles.txt";
			var filePath = PathUtils.GetPath(fileName.Replace ("{lang}",TranslationsDataBase.CheckIfLangAvailable(Application.systemLanguage)));
			var lns = System.IO.File.ReadAllLines(filePath,System.Text.Encoding.UTF8);
		
			foreach (var line in lns) {
				var lin = line.Trim ();
				if (!string.IsNullOrEmpty (lin)) {
					// A line with no colon becomes a role with an empty names column; any text
					// after a second colon is dropped.
					var prt = lin.Split (':');
					if (prt.Length == 1) {
						prt = new string[] { prt [0], string.Empty };
					}
					prt [0] = prt [0].Trim ();
					prt [1] = prt [1].Trim ();
					var lin1 = GameObject.Instantiate (blockSource);
					lin1.transform.GetComponent<RectTransform> ().SetParent (blockSource.transform.parent.GetComponent<RectTransform> ());
					lin1.transform.FindChild ("left").GetComponent<Text> ().text = prt [0];
					// "Music: A, B" puts A and B on separate lines in the right column.
					var rgTxt = prt [1].Split (',');
					for (int i = 0; i < rgTxt.Length; i++) {
						rgTxt [i] = rgTxt [i].Trim ();
					}
					lin1.transform.FindChild ("right").GetComponent<Text> ().text = string.Join ("\n", rgTxt); 
				}
			}
			// The template row is hidden so only the rows built from the file remain visible.
			blockSource.SetActive (false);
			scrollRect.verticalNormalizedPosition = 1f;
		}

		public void Update() {
			runTimeout += Time.deltaTime;
			// A key press is ignored for the first 3 seconds.
			if (Input.anyKeyDown && runTimeout > 3f) {
				Close ();
			}
			if (scrollRect.verticalNormalizedPosition > 0) {
				scrollRect.verticalNormalizedPosition -= Time.deltaTime * speed;
			}
			// The 1-second wait keeps the credits from closing before the first scroll steps.
			if (scrollRect.verticalNormalizedPosition <= 0f && runTimeout > 1f) {
				Close ();
			}
		}
		public void Close() {
			// Clearing enabled makes this run once, even when a key press and the end of the
			// scroll land in the same frame.
			if (enabled) {
				enabled = false;
				if (PreloaderService.instance != null) {
					PreloaderService.instance.LoadScene (nextScene, true);
				}
			}
		}
	}
}
