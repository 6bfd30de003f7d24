/*
 * Picks a Russian or English sprite for an Image at Start based on the system language. It leaves
 * the image unchanged when the language check returns "en".
 */
using UnityEngine;
using UnityEngine.UI;


public class ImageLocalizer : MonoBehaviour {
	public Sprite EnImage;
	public Sprite RuImage;
	
	void Start () 
	{
		if (TranslationsDataBase.CheckIfLangAvailable (Application.systemLanguage) == "en")
				return;
		var image = GetComponent<Image>();
		// Every language except Russian falls back to EnImage.
		switch (Application.systemLanguage) {
		case SystemLanguage.Russian:
			image.sprite = RuImage;
			break;
		case SystemLanguage.English:
			image.sprite = EnImage;
			break;
		default:
			image.sprite = EnImage;
			break;
		}	
	}
	
	
}
