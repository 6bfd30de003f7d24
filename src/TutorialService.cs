/*
 * Drives tutorial locks and overlay images from events and left clicks. Lock events only set
 * flags. Update reads the fake-lock and type-2 flags: a fake lock sends SKIP_TUTORIAL on a click
 * outside the UI. A type-2 lock ends on any click: it hides the black screen, restores time scale
 * 1, hides the dialogue, then re-enables an arrow by guid or fades out the shown overlay, and
 * sends SKIP_TUTORIAL. ShowUITutorial fades in the back image together with one of three arrows.
 */
using Assets.Game.Classes;
using Game.Services;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using uFrame.IOC;
using System.Collections.Generic;
using UniRx;

using Game.Classes;

public class LockScreenType1Event
{
	public bool tutorLockEnabled;
	public bool rightMouse;
}

public class LockScreenType2Event
{
	public bool tutorLockEnabled;
	public string guid;
}

public class LockScreenFake
{

}

public class ShowUITutorial
{
    public int type;
}

public class TutorialService :uFrame.Kernel.SystemServiceMonoBehavior
{
    public Game.Services.PauseService pauseService;

    public bool isTutorLockType1;
    public bool isTutorLockType2;
	public bool isLockScreenFake;
	public bool isWaitForRightMouse;

	string currentGuid;

    [Inject]
    Game.Services.HelperService helperService;

    /// <summary>
    /// Tracks only the back-image fade; the arrow fades started beside it are not tracked, so
    /// stopping this does not stop them.
    /// </summary>
    Coroutine mCoroutine = null;

    // целевые картинки на экран
    public UnityEngine.UI.Image backImage;
    public UnityEngine.UI.Image arrow1;
    public UnityEngine.UI.Image arrow2;
    public UnityEngine.UI.Image arrow3;


    public override void Setup()
    {
        base.Setup();

        this.OnEvent<LockScreenType1Event>().Subscribe(mEvent =>
        {
            this.isTutorLockType1 = mEvent.tutorLockEnabled;
			this.isWaitForRightMouse = mEvent.rightMouse;
        });

		this.OnEvent<LockScreenType2Event>().Subscribe(mEvent =>
		{
			this.isTutorLockType2 = mEvent.tutorLockEnabled;
			this.currentGuid = mEvent.guid;
		});

		this.OnEvent<LockScreenFake>().Subscribe(mEvent =>
		{
			this.isLockScreenFake = true;
		});

        this.OnEvent<ShowUITutorial>().Subscribe(mEvent =>
        {
            // Stops the previous back-image fade so two coroutines do not write the same alpha.
            if (mCoroutine != null) StopCoroutine(mCoroutine);
            // Type values other than 0, 1 and 2 only stop the previous fade.
            switch (mEvent.type)
            {
                case 0:
                    mCoroutine = StartCoroutine(this._Show(this.backImage));
                    StartCoroutine(this._Show(this.arrow1));
                    break;
                case 1:
                    mCoroutine = StartCoroutine(this._Show(this.backImage));
                    StartCoroutine(this._Show(this.arrow2));
                    break;

                case 2:
                    mCoroutine = StartCoroutine(this._Show(this.backImage));
                    StartCoroutine(this._Show(this.arrow3));
                    break;
            }
        });

        // The four images start hidden, so all four must be assigned before Setup runs.
        this.backImage.enabled = false;
        this.arrow1.enabled = false;
        this.arrow2.enabled = false;
        this.arrow3.enabled = false;
    }

    public void Update()
    {
		// A fake lock ignores clicks over UI elements and clicks made while the game is paused.
		if( isLockScreenFake && !pauseService.IsGamePaused() && Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() )
		{
			this.GetComponent<PlayMakerFSM>().SendEvent("SKIP_TUTORIAL");
			this.isLockScreenFake = false;
		}

		// A type-2 lock accepts any left click while unpaused, including clicks over UI.
		if( isTutorLockType2 && !pauseService.IsGamePaused() && Input.GetMouseButtonDown(0) )
		{
			HideBlackScreen();
			Time.timeScale = 1;
			isTutorLockType2 = false;

			Publish(new Game.Services.HideDialogueCmd());

			// With a guid, the arrow it names is switched back on; without one, the first enabled
			// arrow image (arrow1, then arrow2, then arrow3) fades out with the back image.
			if( !string.IsNullOrEmpty(currentGuid) )
			{
				Game.Classes.SetArrorEvent e = new Game.Classes.SetArrorEvent();
				e.guid = currentGuid;
				e.enabled = true;
				Publish(e);
			}
			else
				{
				if( mCoroutine != null ) StopCoroutine(mCoroutine);

				if( arrow1.enabled )
				{
					mCoroutine = StartCoroutine(this._Hide(this.backImage));
					StartCoroutine(this._Hide(this.arrow1));
				}
				else if( arrow2.enabled )
				{
					mCoroutine = StartCoroutine(this._Hide(this.backImage));
					StartCoroutine(this._Hide(this.arrow2));

				}
				else if( arrow3.enabled )
				{
					mCoroutine = StartCoroutine(this._Hide(this.backImage));
					StartCoroutine(this._Hide(this.arrow3));
				}
			}
			
			this.GetComponent<PlayMakerFSM>().SendEvent("SKIP_TUTORIAL");
		}
	}

    public IEnumerator _Show(Image image)
    {
        CanvasGroup canvasGroup = image.GetComponent<CanvasGroup>();
        image.enabled = true;
        float alpha = 0;
        // Alpha climbs from 0 at twice the unscaled frame time (the lock has stopped the game
        // clock), so a fade takes about half a second. It always starts from 0, even if already
        // partly visible.
        while (canvasGroup.alpha < 1)
        {
            alpha = Mathf.Clamp01(alpha + Time.unscaledDeltaTime * 2);
            canvasGroup.alpha = alpha;
            yield return new WaitForEndOfFrame();
        }

        mCoroutine = null;
    }

    public IEnumerator _Hide(Image image)
    {
        CanvasGroup canvasGroup = image.GetComponent<CanvasGroup>();

        float alpha = 1;
        while (canvasGroup.alpha > 0)
        {
            // Uses scaled time, unlike _Show; Update sets the time scale to 1 before starting a
            // hide, so the fade moves. At 60 fps the alpha drops by about 0.033 per frame, taking
            // about 30 frames.
            alpha = Mathf.Clamp01(alpha - Time.deltaTime * 2);
            canvasGroup.alpha = alpha;

            yield return new WaitForEndOfFrame();
        }

        image.enabled = false;
    }

    /// <summary>
    /// Does nothing when the scene has no TutorialBlackScreen; it only sets the target alpha, and
    /// the screen itself moves toward it.
    /// </summary>
    public static void HideBlackScreen()
    {
        TutorialBlackScreen screen = FindObjectOfType<TutorialBlackScreen>();
        if (screen != null)
        {
            screen.TargetAlpha = 0f;
        }
    }

    public static void ShowBlackScreen()
    {
        TutorialBlackScreen screen = FindObjectOfType<TutorialBlackScreen>();
        if (screen != null)
        {
            screen.TargetAlpha = 1f;
        }
    }
}
