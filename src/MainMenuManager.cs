/*
 * Runs the main menu scene: it switches between the main menu, level selection, level description,
 * loading and quit panels, and keeps the current depth in _openedWindowStack so the Back and
 * Escape keys know what to close. Start must run first, because it creates the AudioSource and
 * fetches the InappPurchases component that the click sound and purchase buttons use. PlayerPrefs
 * keys drive the display: "soundstatus" sets mute, "Cash" and "Unlock Levels" fill the header, and
 * "Remove Adds" hides buttons and skips ads. Picking a level writes its index under "Level", and
 * OnStartGame loads the "Gameplay" scene after a delay.
 */
using UnityEngine;
using System;

public class MainMenuManager : MonoBehaviour {

	public GameObject mainmenu;
	public GameObject levelmenu;
	public GameObject descriptoinpannel;
	public GameObject quitpannel;
	public GameObject unlockbutton;
	public GameObject mainmenubackground;
	public GameObject topbar;
	public GameObject soundon;
	public GameObject soundoff;
	
	
	
	[Header("Major UI Windows")]

	[SerializeField]
	private GameObject	_mainMenuWindow;

	[SerializeField]
	private GameObject	_levelSelectionWindow;
	
	[SerializeField]
	private GameObject	_loadingWindow;

	[SerializeField]
	private GameObject	_quitWindow;

	[SerializeField]
	[Header("UI Component's")]
	private UILabel		_sectionHeaderLabel;
	
	[SerializeField]
	private UISprite	_playerXPLevel;

	[SerializeField]
	private UILabel		_playerCash;
	
	[SerializeField]
	private UILabel		_guardsToKill;
	
	[SerializeField]
	private UILabel		_objective;
	
	[SerializeField]
	private GameObject _startButton;
	
	[SerializeField]
	private GameObject	_levelDescriptionContainer;
	
	[SerializeField]
	private GameObject	_topBar;
	
	[SerializeField]
	private GameObject	_removeAddsButton;
	
	[SerializeField]
	private GameObject	_unlockAllLevelsButton;
	
	[Header("Level Container's")]
	
	[SerializeField]
	private GameObject	_levelContainer;
	
	[Header("URL's")]
	
	[SerializeField]
	private string		_rateusLink;
	
	[SerializeField]
	private string		_gameLink1;
	
	[SerializeField]
	private string		_gameLink2;
	
	[Header("Gameplay Levels")]
	
	[SerializeField]
	private GameLevel[]	_levels;
	
	
	[Header("Audio Clips")]
	
	[SerializeField]
	private AudioClip	_buttonClick;
	
	private AudioSource			_interfaceAudioSource;
	
	/// <summary>
	/// Menu depth: 0 is the main menu and 1 is level selection. OnPlay raises it, OnBack lowers it,
	/// and OnQuitNo resets it to 0.
	/// </summary>
	private int					_openedWindowStack;
	
	/// <summary>
	/// True while the quit window is open, so that Escape in Update cannot open the window a second
	/// time.
	/// </summary>
	private bool				_quitDialogStatus;
	
	
	
	
	private InappPurchases _inappReference;
	
	/// <summary>
	/// One entry per level button: the button named "n" reads _levels[n-1], and its _levelIndex is
	/// what gets saved under "Level".
	/// </summary>
	[Serializable]
	public class GameLevel
	{
		public int		_levelIndex;
		public string 	_levelObjective;
		public string	_targetGuardsCount;
	}
	
	
	private void Start			()
	{
		AdsManager.Instance.nativeaddLarge();
		AdsManager.Instance.nativeaddsmall();

		
		// When the key is unset, GetInt returns 0, so sound plays by default. A value of 1 pauses
		// the AudioListener, and any other value leaves both icons as the scene set them.
		if(PlayerPrefs.GetInt("soundstatus") == 0)
		{
			soundon.SetActive(true);
			soundoff.SetActive(false);
			AudioListener.pause = false;
		}
		else if(PlayerPrefs.GetInt("soundstatus") == 1)
		{
			soundon.SetActive(false);
			soundoff.SetActive(true);
			AudioListener.pause = true;
		}
		mainmenu.SetActive(true);
		levelmenu.SetActive(false);
		quitpannel.SetActive(false);
		descriptoinpannel.SetActive(false);
		unlockbutton.SetActive(false);
		mainmenubackground.SetActive(true);

		topbar.SetActive(true);

		// Both references are set here, before any button handler can run, because
		// playButtonClickSound and the purchase handlers use them.
		_inappReference			=				GetComponent<InappPurchases>();
		
		_interfaceAudioSource	=				gameObject.AddComponent<AudioSource>();
		
		
		processLevels			();
		
		processDefaults			();
		
		inappRefresh			();
		
		// When the flag is set, the menu opens directly on level selection. Clearing the flag
		// afterwards means the next visit to the menu shows the main menu again.
		if(Gamemanager._nextLevel)
		{
			
			OnPlay			();
			Gamemanager._nextLevel	=	false;
			
		}
	}
	
	
	private void Update			()
	{
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			
			if(!_quitDialogStatus)
			{
				if(_openedWindowStack == 0)
				{
					AdsManager.Instance.Nativealargedestroy();
					AdsManager.Instance.NativeaSmalldestroy();
					playButtonClickSound	();
					OnQuitDialog			();
				}
				
			}
		}
	}
	
	
	private void processDefaults()
	{
		
		_sectionHeaderLabel.text			=		"Main Menu";
		
		refreshableContents					();
	}
	
	private void refreshableContents()
	{
		_playerCash.text					=		": " + PlayerPrefs.GetInt("Cash",0).ToString()+"$";
		
		// The bar width is the unlocked count divided by 15: 6 unlocked levels give 0.4, and 15
		// give the full width of 1.
		_playerXPLevel.transform.localScale 	=		new Vector3(PlayerPrefs.GetInt ("Unlock Levels", 1) / 15.0f, 1, 1);
	}
	
	
	public void inappRefresh()
	{
		
		if(PlayerPrefs.GetInt ("Remove Adds", 0) == 1)
		{
			_removeAddsButton.SetActive(false);
		}
		
		// A value of 15 counts as every level unlocked, the same total that divides the XP bar.
		if(PlayerPrefs.GetInt ("Unlock Levels", 1) == 15)
		{
			_unlockAllLevelsButton.SetActive(false);
		}
	}
	
	
	private void processLevels(){
		
		// Enables the first N children of _levelContainer in child order, where N comes from
		// "Unlock Levels" (default 1). The container needs at least N children. For each one the
		// code turns on the collider, hides child 0 and sets the sprite to white.
		for(int x=0; x < PlayerPrefs.GetInt ("Unlock Levels",1); x++)
		{
			GameObject _level										=		_levelContainer.transform.GetChild(x).gameObject;
			_level.GetComponent<BoxCollider>().enabled				=		true;
			_level.transform.GetChild(0).gameObject.SetActive		(false);
			_level.GetComponent<UISprite>().color					=		Color.white;
			
		}
		
	}
	
	
	/// <summary>
	/// The current window is turned off before the target is turned on, so passing the same object
	/// for both leaves it active.
	/// </summary>
	private void windowManager(GameObject _targetWindow, GameObject _currentWindows)
	{
		
		_currentWindows.SetActive	(false);
		
		_targetWindow.SetActive		(true);
		
	}
	
	
	private void playButtonClickSound()
	{
		_interfaceAudioSource.PlayOneShot(_buttonClick);
	}
	
	public void OnPlay()
	{
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		topbar.SetActive(false);
		mainmenu.SetActive(false);
		levelmenu.SetActive(true);
		quitpannel.SetActive(false);
		descriptoinpannel.SetActive(false);
		unlockbutton.SetActive(true);
		mainmenubackground.SetActive(false);
		_sectionHeaderLabel.text		=		"Level Selection";
		
		playButtonClickSound			();
		
		windowManager					(_levelSelectionWindow	,	_mainMenuWindow);
		
		// Moves the depth to 1, so Back and Escape now act on level selection.
		_openedWindowStack++;
	}
	
	
	public void OnBack()
	{
		
		
		playButtonClickSound			();
		// At depth 0, Back opens the quit dialog. At depth 1, it returns to the main menu and
		// restores its header and panels.
		if(_openedWindowStack == 0)
		{
			AdsManager.Instance.Nativealargedestroy();
			AdsManager.Instance.NativeaSmalldestroy();
			
			mainmenu.SetActive(false);
			levelmenu.SetActive(false);
			quitpannel.SetActive(true);
			descriptoinpannel.SetActive(false);
			unlockbutton.SetActive(false);
			mainmenubackground.SetActive(false);
			
			
			
			OnQuitDialog				();
			
			_openedWindowStack--;
			
		}
		else if(_openedWindowStack == 1)
		{
			
			AdsManager.Instance.ShowApplovinStartapp();
			
			topbar.SetActive(true);
			mainmenu.SetActive(true);
			levelmenu.SetActive(false);
			quitpannel.SetActive(false);
			descriptoinpannel.SetActive(false);
			unlockbutton.SetActive(false);
			mainmenubackground.SetActive(true);
			_sectionHeaderLabel.text				=		"Main Menu";
			
			windowManager							(_mainMenuWindow	,	_levelSelectionWindow);
			
			_openedWindowStack--;
			
		}
		
	}
	
	
	public void OnRateUs()
	{
		playButtonClickSound();
		Application.OpenURL(_rateusLink);
	}
	
	/// <summary>
	/// Saves 1, which Start reads as muted, and pauses all audio.
	/// </summary>
	public void soundons()
	{
		PlayerPrefs.SetInt("soundstatus",1);
		soundon.SetActive(false);
		soundoff.SetActive(true);
		AudioListener.pause = true;
	}
	
	/// <summary>
	/// Saves 0, which Start reads as sound on, and resumes audio.
	/// </summary>
	public void soundoffs()
	{
		PlayerPrefs.SetInt("soundstatus",0);
		soundon.SetActive(true);
		soundoff.SetActive(false);
		AudioListener.pause = false;
	}
	
	
	
	
	public void OnRemoveAdds()
	{
		playButtonClickSound();
		_inappReference.Purchase("Remove Adds");
	}
	
	
	public void OnUnlockAllLevels()
	{
		playButtonClickSound();
		_inappReference.Purchase("Unlock Levels");
	}
	
	
	public void OnLevelSelection(GameObject _level)
	{
		
		AdsManager.Instance.Nativealargedestroy();
		AdsManager.Instance.NativeaSmalldestroy();
		AdsManager.Instance.nativeaddLargetopleft();
		AdsManager.Instance.nativeaddsmallbuttonleft();
		topbar.SetActive(false);
		mainmenu.SetActive(false);
		levelmenu.SetActive(false);
		quitpannel.SetActive(false);
		descriptoinpannel.SetActive(true);
		unlockbutton.SetActive(false);
		mainmenubackground.SetActive(false);
		playButtonClickSound				();
		
		_levelDescriptionContainer.SetActive(true);
		
		// The button's name must parse as an integer, since Int32.Parse throws otherwise. A button
		// named "4" maps to _levels[3].
		int		_levelNumber					=		Int32.Parse(_level.name) - 1;
		
		PlayerPrefs.SetInt						("Level"	,	_levels[_levelNumber]._levelIndex);
		
		_guardsToKill.text						=		_levels[_levelNumber]._targetGuardsCount;
		
		_objective.text							=		_levels[_levelNumber]._levelObjective;
		
	}
	
	
	public void OnStartGame()
	{
		
		_topBar.SetActive				(false);
		
		windowManager					(_loadingWindow	,	_levelSelectionWindow);
		
		// The interstitial is shown only while "Remove Adds" is still 0.
		if(PlayerPrefs.GetInt ("Remove Adds", 0) == 0)
		{
			AdsManager.Instance.ShowInterstitial		();
		}
		
		
		// The string must match the name of the loading method. The 3-second delay keeps the
		// loading window on screen before the scene changes.
		Invoke							("loading"		,	3.0f);
		
	}
	
	
	void loading()
	{
		Application.LoadLevel("Gameplay");
	}
	
	
	/// <summary>
	/// Sets the flag that Update checks. The ad is shown only when ad removal has not been bought.
	/// </summary>
	void OnQuitDialog()
	{
		topbar.SetActive(false);
		_quitDialogStatus	=		true;
		
		_quitWindow.SetActive(true);
		
		if(PlayerPrefs.GetInt ("Remove Adds", 0) == 0)
		{
			AdsManager.Instance.ShowAppLovin();
		}
	}
	
	
	public void OnOpenGame1()
	{
		Application.OpenURL(_gameLink1);
	}
	
	
	public void OnOpenGame2()
	{
		Application.OpenURL(_gameLink2);
	}
	
	
	public void OnQuitYes()
	{
		playButtonClickSound	();
		Application.Quit		();
	}
	
	
	public void OnQuitNo()
	{
		AdsManager.Instance.nativeaddLarge();
		AdsManager.Instance.nativeaddsmall();
		topbar.SetActive(true);
		mainmenu.SetActive(true);
		levelmenu.SetActive(false);
		quitpannel.SetActive(false);
		descriptoinpannel.SetActive(false);
		unlockbutton.SetActive(false);
		mainmenubackground.SetActive(true);
		playButtonClickSound			();
		
		_quitWindow.SetActive(false);
		
		_quitDialogStatus			=	false;
		
		// Forces the depth back to 0 whatever it was, so Escape can open the quit dialog again.
		_openedWindowStack			=	0;
	}
}
