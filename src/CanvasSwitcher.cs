/*
 * Keeps a stack of UI canvases and dialogs that persists across scenes, and controls menu music
 * and which audio listener is active. activeCanvases is ordered topmost first. showScreen closes
 * everything and, after a frame, spawns or reuses one screen at index 0, while dialogs are
 * inserted on top without closing anything. refreshActiveCanvases derives sorting orders from list
 * position and hides screens beneath the first overlaying one. Loading runs loadLevel, then
 * levelLoaded via the scene manager's callback, then the GAME screen. lastScreen and currentScreen
 * keep a one-step history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

public class CanvasSwitcher : MonoBehaviour
{
	/// <summary>
	/// Screen IDs are compared against ScreenControl.screenID and used as the cases of
	/// showScreenDelayed's switch.
	/// </summary>
	public const string MAIN = "MAIN";
    public const string SETTINGS = "SETTINGS";
	public const string SLOTS = "SLOTS";
	public const string SKINS = "SKINS";
	public const string STATS = "STATS";
    public const string LOADING = "LOADING";
	public const string GAME = "GAME";
	public const string PAUSE = "PAUSE";
    public const string CONFIRM_DIALOG = "CONFIRM_DIALOG";
	public const string FACEBOOK_DIALOG = "FACEBOOK_DIALOG";
	public const string HINT = "HINT";
	public const string WINSCREEN = "WINSCREEN";
	public const string ENDSCREEN = "ENDSCREEN";
	public const string DEATHSCREEN = "DEATHSCREEN";
	public const string GOPREMIUMSCREEN = "GOPREMIUMSCREEN";
	public const string MAPCONTROLS = "MAPCONTROLS";

	public delegate void CanvasSwitcherDelegate(ScreenControl canvasControl);

	/// <summary>
	/// OnScreenCreation is raised by spawnCanvas and showDialog, and OnScreenDestruction by
	/// closeAll and closeScreen.
	/// </summary>
	public static CanvasSwitcherDelegate OnScreenEnabled;
	public static CanvasSwitcherDelegate OnScreenDisabled;
	public static CanvasSwitcherDelegate OnScreenCreation;
	public static CanvasSwitcherDelegate OnScreenDestruction;
	
	public EventSystem eventSystem;
	public AudioListener audioListener;
	public AudioSource musicAudioSource;
    public AudioMixer audioMixer;
    public AudioClip menuMusicClip;
    public MenuBackgroundMixer mainMenuBackground;
    public static bool showHiddenLevels = false;

    public CanvasControl main;
    public CanvasControl settings;
	public CanvasControl mapControls;
	public CanvasControl loading;
	public CanvasControl game;
	public CanvasControl pause;
	public CanvasControl hint;
	public CanvasControl winScreen;
	public CanvasControl endScreen;
	public CanvasControl deathScreen;
	public CanvasControl goPremiumScreen;
	public DialogControl confirmation;
	public DialogControl facebookDialog;
	public TransitionControl transition;
	public EveryplayManager everyplayManager;
	public FacebookManager facebookManager;
	
	/// <summary>
	/// Index 0 is the topmost screen: Update sends Back to it, and getCurrentScreen returns it.
	/// </summary>
	protected List<ScreenControl> activeCanvases = new List<ScreenControl>();

	/// <summary>
	/// On first access, the CanvasSwitcher prefab is instantiated from Resources, and its Awake
	/// also stores itself in _instance.
	/// </summary>
	public static CanvasSwitcher instance
	{
		get
		{
            if (_instance == null)
            {
                _instance = Instantiate(Resources.Load<CanvasSwitcher>("CanvasSwitcher"));
            }

			return _instance;
		}
	}

	protected static CanvasSwitcher _instance;
    /// <summary>
    /// These form a one-step history written by showScreenDelayed when writeHistory is true, and
    /// replayed by showLastScreen and showCurrentScreen.
    /// </summary>
    protected static string lastScreen;
    protected static string currentScreen;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Multiplying by zero gives GetDecibells(0) = -80 dB, so music starts silent until
		// musicTween raises it.
		audioMixer.SetFloat("musicVolume", GetDecibells(SaveManager.musicVolume * 0));
		// The tween runs for three seconds on unscaled time, so it keeps running while
		// Time.timeScale is 0.
		musicTween = new TinyTween(3f, null, TinyTween.WrapMode.ONCE, null, OnMusicTweenUpdate, null);
		musicTween.target = this;
		musicTween.unscaledTime = true;

        _instance = this;
	}

	private TinyTween musicTween;

	private void OnMusicTweenUpdate(TinyTween tween)
	{
		// At progress p, music goes to musicVolume*p and sound to soundVolume*(1-p). For example,
		// p = 0.5 with both settings at 1 puts each at about -6 dB.
		audioMixer.SetFloat("musicVolume", GetDecibells(SaveManager.musicVolume * tween.normalizedProgress));
		audioMixer.SetFloat("soundVolume", GetDecibells(SaveManager.soundVolume * (1f - tween.normalizedProgress)));
	}

	private void InitEventSystem()
	{
	}

	public static ScreenControl getActiveScreen(string screenName)
	{
		for (int i = 0; i < instance.activeCanvases.Count; i++)
		{
			if (instance.activeCanvases[i].screenID == screenName) 
				return instance.activeCanvases[i];
		}
		return null;
	}

	public static ScreenControl getCurrentScreen()
	{
		if (instance.activeCanvases.Count < 1)
		{
			return null;
		}
		return instance.activeCanvases[0];
	}

	public static bool isScreenActive(string screenName)
	{
		ScreenControl screen = getActiveScreen(screenName);
		return screen != null;
	}

	/// <summary>
	/// True only when at least one canvas is active and every active canvas is GAME, so any open
	/// dialog or other screen makes it false.
	/// </summary>
	public static bool isGame
	{
		get {
			if (_instance == null || instance.activeCanvases == null || instance.activeCanvases.Count == 0) return false;
			
			for (int i = 0; i < instance.activeCanvases.Count; i++)
			{
				if (instance.activeCanvases[i].screenID != GAME) return false;
			}

			return true;
		}
	}

    public void unloadLevel()
    {
		Coroutiner.Add(unloadLevelDelayed());
    }

	/// <summary>
	/// Screens are closed first. The end-of-frame waits fall after the deferred Destroy calls and
	/// after UnloadScene, before the main menu is requested.
	/// </summary>
	System.Collections.IEnumerator unloadLevelDelayed()
	{
		closeAll();
		yield return new WaitForEndOfFrame();
        Melderel.SceneManager.UnloadScene();
		yield return new WaitForEndOfFrame();
		showScreen(MAIN);
	}

	public void loadLevel(LevelAsset level, CheckpointAsset checkpoint)
	{
		closeAll();
		showScreen(LOADING);
		StartCoroutine(LoadLevelInternal(level, checkpoint));
	}
	
	/// <summary>
	/// levelLoaded is registered as the add-scene handler before LoadSceneAsync starts.
	/// </summary>
	private System.Collections.IEnumerator LoadLevelInternal(LevelAsset level, CheckpointAsset checkpoint)
	{
		yield return new WaitForEndOfFrame();
        Melderel.SceneManager.OnAddSceneHandler = levelLoaded;
        var levelLoader = Melderel.SceneManager.LoadSceneAsync(level, checkpoint);
        yield return levelLoader;
    }

    public static void levelLoaded(Melderel.SceneManager lvl)
    {
        lvl.debugGame = false;

        // With postprocessing on, antialiasing is set to 0; otherwise the saved antialiasing level
        // is applied.
        if (QualitySettingsManager.postprocess)
        {
            QualitySettingsManager.UpdateAntialiasing(0);
        }
        else
        {
            QualitySettingsManager.UpdateAntialiasing(QualitySettingsManager.antialiasing);
        }

		Coroutiner.Add(LevelLoadedCoroutine(lvl));
    }

	protected static System.Collections.IEnumerator LevelLoadedCoroutine(Melderel.SceneManager lvl)
	{
		// After one frame, the loading screen is closed and music fades toward its game state
		// (direction false). GAME is then requested, and the handler is cleared so later scene
		// additions do not re-run this coroutine.
		yield return new WaitForEndOfFrame();
		
		instance.closeAll();
		instance.DelayedStartMusic(false);
		instance.showScreen(GAME);
        Melderel.SceneManager.StartGame();
		Melderel.SceneManager.OnAddSceneHandler = null;
	}

    public void closeAll()
    {

        // The loop runs over a copy, so the list is cleared afterwards in one step. Each screen
        // raises OnScreenDestruction before its GameObject is destroyed.
        foreach (var screenToClose in activeCanvases.ToArray())
        {
            if (OnScreenDestruction != null)
            {
                OnScreenDestruction(screenToClose);
            }
            Destroy(screenToClose.gameObject);
        }
        
        activeCanvases.Clear();
	}

	protected void refreshActiveCanvases() 
	{
		// Walks from top to bottom. The sorting order is Count - i, so three screens get 3, 2 and
		// 1. Once a screen reports isOverlaying, every screen below it is hidden, while the
		// overlaying screen itself stays visible.
		bool canvasViewStop = false;
		for (int i = 0; i < activeCanvases.Count; i++)
		{
			// Null or destroyed entries are skipped without affecting the order given to the
			// others.
			if (activeCanvases[i] == null)
			{
				continue;
			}
			activeCanvases[i].canvas.sortingOrder = activeCanvases.Count - i;
			if (canvasViewStop) {
				activeCanvases[i].hide();
			} else {
				activeCanvases[i].unhide();
			}
			if (activeCanvases[i].isOverlaying())
			{
				canvasViewStop = true;
			}
		}
	}

	protected void Update()
	{
		// Back reaches only the topmost screen, through its escapePressed.
		if (PlayerInput.Get.GetButtonDown(PlayerInput.Back) && activeCanvases.Count > 0)
		{
			var screenControl = activeCanvases[0];
			screenControl.escapePressed();
		}
	}

	protected DialogControl showDialog(DialogControl dialog, DIALOG_TYPE type, string caption, DialogControl.OnActionDelegate onOk = null, DialogControl.OnActionDelegate onCancel = null)
	{
		// Dialogs stack on top of the current screens instead of closing them. After
		// refreshActiveCanvases gives the dialog order Count, its sortingOrder is forced to
		// short.MaxValue so it draws above every screen.
		GameObject go = Instantiate(dialog.gameObject, Vector3.zero, Quaternion.identity);
		DialogControl screen = go.GetComponent<DialogControl>();
		if (OnScreenCreation != null)
		{
			OnScreenCreation(screen);
		}
		screen.show(this, type, caption, onOk, onCancel);
		activeCanvases.Insert(0, screen);
		refreshActiveCanvases();
		screen.canvas.sortingOrder = short.MaxValue;
		return screen;
	}

	public DialogControl showConfirmDialog(DIALOG_TYPE type, string caption, DialogControl.OnActionDelegate onOk = null, DialogControl.OnActionDelegate onCancel = null)
	{
		return showDialog(confirmation, type, caption, onOk, onCancel);
	}

	public void showQuitPrompt()
	{
		Debug.Log("Quit button pressed");
		showConfirmDialog(DIALOG_TYPE.OK_CANCEL, I2.Loc.ScriptLocalization.UI_QUIT.ARE_YOU_SURE,
			(popup) => 
			{
				Debug.Log("[application closing]");
                Application.Quit();
			},
			(popup) =>
			{
				Debug.Log("[dialog canceled]");
				// Cancel re-shows the current screen without touching history. Because showScreen
				// closes all canvases, this also removes the dialog.
				showCurrentScreen(writeHistory: false);
			});
	}

	public void showMainMenu()
	{
		if (Melderel.SceneManager.gameType == Melderel.SceneManager.GameType.CHALLENGE)
		{
			Melderel.SceneManager.ResetLastLoadedScene();
		}
		unloadLevel();
	}

	public void showMainMenuPrompt()
	{
		Debug.Log("MainMenu button pressed");
        string query;
        if(Melderel.SceneManager.gameType == Melderel.SceneManager.GameType.CHALLENGE)
        {
            query = I2.Loc.ScriptLocalization.UI_MENU.ARE_YOU_SURE_CHALLENGE;
        } else
        {
            query = I2.Loc.ScriptLocalization.UI_MENU.ARE_YOU_SURE;
        }
        showConfirmDialog(DIALOG_TYPE.OK_CANCEL, query,
			(popup) => 
			{
				Debug.Log("[quitting to main menu]");
                BlackCam.visible = true;
                if(Melderel.SceneManager.gameType == Melderel.SceneManager.GameType.CHALLENGE)
                {
                    Melderel.SceneManager.ResetLastLoadedScene();
                }
                // History is cleared, so showLastScreen and showCurrentScreen return early until
                // new screens are recorded.
                ResetHistory();
                unloadLevel();
			},
			(popup) =>
			{
				Debug.Log("[dialog canceled]");
				showCurrentScreen(writeHistory: false);
			});
	}

	public void showFacebookPrompt()
	{
		Debug.Log("MainMenu button pressed");
		showDialog(facebookDialog, DIALOG_TYPE.OK_CANCEL, I2.Loc.ScriptLocalization.UI_FACEBOOK.INFO,
			(popup) => 
			{
				Debug.Log("[connecting to facebook to main menu]");
			},
			(popup) =>
			{
				Debug.Log("[dialog canceled]");
				showCurrentScreen(writeHistory: false);
			});
	}

	public void showHintbookPrompt()
	{
		Debug.Log("Hintbook button pressed");
		showConfirmDialog(DIALOG_TYPE.OK_CANCEL, I2.Loc.ScriptLocalization.UI_HINTS.BUY_BOOK,
			(popup) => 
			{
				Debug.Log("[buying hintbook]");
			},
			(popup) =>
			{
				Debug.Log("[dialog canceled]");
				showCurrentScreen(writeHistory: false);
			});
	}

	protected CanvasControl spawnCanvas(CanvasControl prefab)
	{
		// Spawned screens are unhidden at once. The MAIN screen's snapper is passed to
		// mainMenuBackground.setScroller, and closeScreen clears it again.
		GameObject go = Instantiate(prefab.gameObject, Vector3.zero, Quaternion.identity);
		CanvasControl screen = go.GetComponent<CanvasControl>();
		if (OnScreenCreation != null)
		{
			OnScreenCreation(screen);
		}
		screen.unhide();

		if (screen.screenID == MAIN)
        {
            mainMenuBackground.setScroller(screen.snapper);
        }
		return screen;
	}

	public void showTransition()
	{
		Instantiate(transition.gameObject, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// true fades music in and sound out over three seconds; false does the reverse.
	/// </summary>
	public void DelayedStartMusic(bool value)
	{
		musicTween.direction = value;
		musicTween.Play();
	}

    public static void ResetHistory()
    {
        currentScreen = null;
        lastScreen = null;
    }

	public void showScreen(string screen, bool writeHistory = true)
	{
		StartCoroutine(showScreenDelayed(screen, writeHistory));
	}

	/// <summary>
	/// Each call closes all canvases first and waits a frame, then shows one screen. list is passed
	/// to show: the settings prefab serves SETTINGS, SKINS, SLOTS and STATS with values 1 to 4.
	/// </summary>
	private System.Collections.IEnumerator showScreenDelayed(string screen, bool writeHistory = true)
	{
		closeAll();
		yield return new WaitForEndOfFrame();

		CanvasControl prefab = null;
		int list = 0;

		switch (screen)
		{
		case MAIN:
			prefab = main;
			list = 0;
			
			// MAIN resets timeScale to 1. If a level was loaded before, its index from GameAsset
			// becomes list: index 5 gives list 5, while a negative index keeps 0.
			Time.timeScale = 1f;
			
			if (!string.IsNullOrEmpty(Melderel.SceneManager.lastLoadedSceneUID))
			{
				var screenIndex = GameAsset.Instance.getLevelIndex(Melderel.SceneManager.lastLoadedSceneUID);
				Debug.Log("[SCROLLING TO]:" + screenIndex);
				if (screenIndex >= 0)
				{
					list = screenIndex;
				}
			}
			break;
		case SETTINGS:
			prefab = settings;
            list = 1;
			break;
		case SKINS:
			prefab = settings;
            list = 2;
			break;
		case SLOTS:
			prefab = settings;
            list = 3;
			break;
		case STATS:
			prefab = settings;
            list = 4;
			break;
        case LOADING:
            prefab = loading;
            list = 0;
            break;
        case GAME:
            prefab = game;
            list = 0;
            break;
        case PAUSE:
            prefab = pause;
            list = 0;
            break;
		case HINT:
			prefab = hint;
			list = 0;
			break;
		case WINSCREEN:
			prefab = winScreen;
			list = 0;
			break;
		case ENDSCREEN:
			prefab = endScreen;
			list = 0;
			break;
		case DEATHSCREEN:
			prefab = deathScreen;
			list = 0;
			break;
		case GOPREMIUMSCREEN:
			prefab = goPremiumScreen;
			list = 0;
			break;
		case MAPCONTROLS:
			prefab = mapControls;
            list = 0;
			break;
		}

		// Because closeAll emptied the list, this returns a screen only if one with this ID was
		// added during the wait frame; otherwise it comes from the prefab.
		CanvasControl thisScreen = (CanvasControl)getActiveScreen(screen);

		// GAME hides the menu background, fades menu music out and hands listening to the camera
		// controller. Any other screen takes the listener back and, except LOADING, fades music
		// in.
		if (screen == GAME)
		{
            CanvasControl.ShowMenuBackground(false);
            DelayedStartMusic(false);
			audioListener.enabled = false;
			if(CameraController.instance != null)
			{
				CameraController.instance.audioListener.enabled = true;
			}
        }
		else
		{
			InitMenu();
			CanvasControl.ShowMenuBackground(true);
			if (screen == CanvasSwitcher.PAUSE || screen == CanvasSwitcher.MAIN)
			{
				SwitchToMenuMusic();
			}

			if (screen != LOADING)
			{
				DelayedStartMusic(true);
			}
			audioListener.enabled = true;
			if(CameraController.instance != null)
			{
				CameraController.instance.audioListener.enabled = false;
			}

		}

		if (thisScreen != null)
		{
            activeCanvases.Remove(thisScreen);
		}
		else if (prefab != null)
		{
			thisScreen = spawnCanvas(prefab);
		}
		else
		{
			// An unmatched name with no reusable screen ends here, showing nothing and writing no
			// history.
			yield break;
		}
        
        // LOADING keeps its prefab's sorting order and skips refreshActiveCanvases; other screens
        // start at 0 and are then re-sorted.
        if (screen != LOADING)
        {
            thisScreen.canvas.sortingOrder = 0;
        }

        thisScreen.show(this, list);
        activeCanvases.Insert(0, thisScreen);
        if (screen != LOADING)
        {
            refreshActiveCanvases();
        }

        // currentScreen shifts into lastScreen, so MAIN followed by SETTINGS leaves lastScreen as
        // MAIN.
        if (writeHistory)
        {
            lastScreen = currentScreen;
            currentScreen = screen;
        }
	}

	private void InitMenu()
	{
		MPIAppleTVInput.AppleTVRemoteTouchesEnabled = false;
		MPIAppleTVInput.AppleTVReportAbsoluteDpadValues = false;
	}

    public void showLastScreen(bool writeHistory = true)
    {
		if (string.IsNullOrEmpty(lastScreen))
		{
			return;
		}
		showScreen(lastScreen, writeHistory);
    }

    public void showCurrentScreen(bool writeHistory = true)
    {
		if (string.IsNullOrEmpty(currentScreen))
        {
            return;
        }
        showScreen(currentScreen, writeHistory);
    }

	/// <summary>
	/// Removes one screen from the stack and re-sorts the rest before hiding and destroying it. A
	/// null argument is ignored.
	/// </summary>
	public void closeScreen(ScreenControl controlToClose)
	{
		if (controlToClose == null)
		{
			return;
		}

		activeCanvases.Remove(controlToClose);
		refreshActiveCanvases();

		controlToClose.hide();

		if (OnScreenDestruction != null)
		{
			OnScreenDestruction(controlToClose);
		}

		if (controlToClose.screenID == MAIN)
        {
            mainMenuBackground.setScroller(null);
        }

		Destroy(controlToClose.gameObject);
	}

	public void UpdateAudioMixer()
	{
	    // Sets music and UI volumes straight from the saved settings, without going through
	    // musicTween.
	    audioMixer.SetFloat("musicVolume", GetDecibells(SaveManager.musicVolume));
	    audioMixer.SetFloat("uiVolume", GetDecibells(SaveManager.soundVolume));
	}
	
	/// <summary>
	/// The clip is assigned only if it differs and played only if stopped, so repeated calls do not
	/// restart the track.
	/// </summary>
	public void SwitchToMenuMusic()
	{
		if (musicAudioSource.clip != menuMusicClip)
		{
            musicAudioSource.clip = menuMusicClip;
		}

		if (!musicAudioSource.isPlaying)
        {
            musicAudioSource.Play(); 
        }
	}


	/// <summary>
	/// Converts a linear gain to decibels as 20*log10(x): 1 gives 0 dB and 0.1 gives -20 dB. Zero
	/// or less returns the -80 dB floor, and values above 1 are clamped to 0 dB.
	/// </summary>
	protected float GetDecibells(float linear)
	{
        if (linear <= 0)
        {
            return -80;
        }

		linear = Mathf.Clamp01(linear);
		return Mathf.Log(linear) / Mathf.Log(10) * 20;
	}
}
