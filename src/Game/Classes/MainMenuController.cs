/*
 * The main menu handles its button actions. Awake sends the game to the "init" scene when no
 * PreloaderService instance exists; otherwise it selects the system language if that language is
 * available. Start asks for a new profile when there is none, loads options once and refreshes the
 * profile display. The buttons play a sound and then open windows or load scenes through the
 * preloader.
 */
using System;
using System.Collections;
using Game.Components;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
namespace Game.Classes
{
	public class MainMenuController : uFrameComponent
	{
		public string levelName;

		public void Awake()
		{
			if (PreloaderService.instance == null)
			{
				Application.LoadLevel("init");
			}
			else
			{
				TranslationsDataBase.SelectLanguage(TranslationsDataBase.CheckIfLangAvailable(Application.systemLanguage));
			}
		}

		protected override IEnumerator Start()
		{
			SoundManager.GetInstance().PlaySound("assign",false);
			UserProfileManager upManager = UserProfileManager.GetInstance();
			if(upManager.GetCurrentProfile(false) == null)
			{
				UIProfileCreateWindow.instance.Show();
			}
			// isLoaded prevents reloading options on each return to the menu.
			if(!OptionsManager.isLoaded) OptionsManager.LoadOptions();
			
			UnityEngine.Object.FindObjectOfType<UIProfileDisplay>().Refresh();
			// Returning the base enumerator lets the base Start still run as the coroutine.
			return base.Start();
		}

		public void LoadLevel()
		{
			SoundManager.GetInstance().PlaySound("assign",false);
			PreloaderService.instance.LoadScene(this.levelName, true);
		}

		public void Options()
		{
			SoundManager.GetInstance().PlaySound("assign",false);
			UIOptionsWindow.instance.Show();
		}

		public void Credits()
		{
			SoundManager.GetInstance().PlaySound("assign",false);
			PreloaderService.instance.LoadScene("titles", true);
		}

		public void Difficulty()
		{
			UIModeSelectWindow.instance.Show();
		}

		public void Achievements()
		{
			UIAchievementsWindow.instance.Show();
		}

		public void Exit()
		{
			SoundManager.GetInstance().PlaySound("assign",false);
			// The cancel delegate is empty, so declining just closes the prompt.
			UIPromptWindow.instance.ShowPrompt(TR._("ui.mainmenu.prompt.sureexit"), delegate
			{
				Application.Quit();
			}, delegate
			{
			});
		}
	}
}
