using UnityEngine;
using UnityEngine.Assertions;

public class Gamemanager : MonoBehaviour {

	//UI References
	[SerializeField][Header ("General Interface Reference's")]
	private GameObject _punchButton; //This is the reference of punch button
	[SerializeField]
	private GameObject _batButton; // This is the reference of bat button
	[SerializeField]
	private GameObject[] _dialogs;//This is a list of all dialog windows
	[SerializeField]
	private UILabel _objectiveText;// This is objective panel
	[SerializeField]
	private UILabel _notificationText;// This is notification panel
	[SerializeField]
	private GameObject _nextButton;//This next button that will load next level

	[SerializeField]
	private Transform _playerMapMark;//This is reference of player mark

	public GameObject _enemyTakeDownButton; // Take down button reference

	[SerializeField]
	private UILabel _enemiesKillCount;//Enemy kill count panel that will show on the screen

	[SerializeField]
	private UILabel _countDownTimerCount;//Count Down Timer that will show on the screen

	[System.Serializable]
	public class Levels{
		public string _levelNumber;//This is a level number prefab name. this will be loaded on scene begin
		public float _timeLimit; // Time limit for the each level
		public string _gameObjective;// Asigning Game objective for that level
		public Transform _referencePosition;//Level Reference Position
		public bool _alarmLose;// Decides wheather the level will lost if the alarm trigger
		public Vector3 _playerMapMarkScale;// Player transform mark size
	}

	[SerializeField]
	private GameObject _loadingScreen;//This is a loading screen that will load next level

	public enum Dialogs{
		Pause,
		Win,
		Lose,
		Objective,
		Notification
	}

	public enum GameStates{
		Win,
		Lose
	}

	[SerializeField]
	private AudioClip _buttonClickSound;//This is a ui interface sound

	[SerializeField]
	private UIButton _runningSprite; // Running button reference

	[SerializeField]
	private UIButton _crouchingSprite; // Crouching button reference

	public ClassLockPicking _classicLockReference;//Classic lock minigame reference

	public DigitalLock _digitalLockReference;// Digit lock minigame reference

	#region PRISON ALARM VARS

	[HideInInspector]
	public bool _loseOnAlarm;//Local decison to lose the game if the alarm is getting trigger, this will affect alarm lighting
	private bool _alarmLoseMessage;// Make sure  that alarm is only called once
	private bool _camLose;//make sure that on camera detection the alarm will trigger

	public static bool _alarmStatus = false;//Makes sure that alarm lightning is globally connected

	[SerializeField][Header ("Prison Alarm Lightning&Settings")]
	private Light _prisonLight;// Alarm points where if player will be detected lights and alarm will look over prison

	[SerializeField]
	private Color _alertColor;// Final color after alarm getting triggered

	[SerializeField]
	private float _alertIntensityMax;//Light bulbs light intensity override

	[SerializeField]
	private float _damping;//Decision over light bulb blinking motion on alert

	[SerializeField]
	private AudioSource _alarmAudioSource;//Alarm audio source

	#endregion

	public GameObject gameplaybutton;//This object needs to be deactive when all UI dialogs are enabled


	private AudioSource _uiAudioSource;//Local UI interface audio sound source

	#region MAIN CAMERA SETTINGS

	[SerializeField][Header ("Main Camera Settings")]
	LayerMask _lockPickingState;// Culling mask for lock picking state

	[SerializeField]
	LayerMask _normalState; // Culling state for normal mask

	Camera _mainCamera;// Local main camera reference

	#endregion

	#region GAMEPLAY LEVELS SETTINGS

	[SerializeField][Header ("Gameplay Levels")]
	private Levels[] _levels;

	#endregion

	bool _gameDecision;// Make sure that only one decision is taken for each level
	bool _pickingLock;// look sure that updating will not run while on pick locking
	float _timer = 2023;//timer that get changed on each prefab load

	#region GAME_MANAGER_REFERENCES

	public static Gamemanager _gameManagerInstance;//Gamemanager instance that will be usefull for other classes to access its public vars and functions
	public static Transform _playerTransform;//This is a player transform that will be global

	#endregion


	public static bool _nextLevel;//If this is true on splash screen game will move to next level

	void Awake() {
		Time.timeScale = 1;
		getReferences ();
		initializeLevel ();
	}

	void initializeLevel(){
		_nextButton.SetActive (PlayerPrefs.GetInt ("Level",0) < 14);
		_alarmStatus = false;
		int _localLevel = PlayerPrefs.GetInt ("Level",0);
		Levels _currentLevel = _levels [_localLevel];
		_playerMapMark.transform.localScale = _currentLevel._playerMapMarkScale;
		_loseOnAlarm = _currentLevel._alarmLose;
		_playerTransform.position = _currentLevel._referencePosition.position;
		_playerTransform.rotation = _currentLevel._referencePosition.rotation;
		displayObjectiveDialog (_currentLevel._gameObjective);
		_timer = _currentLevel._timeLimit;
		GameObject _loadedLevel = Resources.Load ("Level/"+_currentLevel._levelNumber) as GameObject;
		Instantiate (_loadedLevel, Vector3.zero, Quaternion.identity);
	}
	
	// Use this for initialization
	void Start () {
        AdsManager.Instance.nativeadddestroylargeleft();
              AdsManager.Instance.nativeadddestroysmallleft();
              AdsManager.Instance.nativesmalltopcenter();
		_uiAudioSource = gameObject.AddComponent<AudioSource>();
		_mainCamera = Camera.main;
	}

	void Update(){
		handlePrisonAlertLightning (); // This effect will be checked nomrally without checking game decision
		if (_gameDecision || _pickingLock) {
			return;//If game is completed decision manager will not run
		}
		countdownTimer ();
	}

	//This function with its string field will show game objective
	public void displayObjectiveDialog(string _text){
		Time.timeScale = 0;
		_objectiveText.text = _text;
		DialogWindow (Dialogs.Objective, true);
	}

	//This function with its string field will give some basic messages
	public void displayNotificaitonDialog(string _text){
		Time.timeScale = 0;
		_notificationText.text = _text;
		DialogWindow (Dialogs.Notification, true);
	}

	//This function will show countdown timer on screen
	void countdownTimer(){
		int _localTimeConvertor = (int)(_timer-=Time.deltaTime);// convert float value to int value
		if (_localTimeConvertor > 0) {
			_countDownTimerCount.text = _localTimeConvertor.ToString ("D3");
		} else {
			_countDownTimerCount.text = "000";
			OnGameDecision (GameStates.Lose);
		}
	}

	//This functions are common UI interface
	//On Objective dialog OK button this function will continue game
	public void OnObjectiveOK(){
		Time.timeScale = 1;
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		DialogWindow (Dialogs.Objective, false);
	}

	//Similar as above
	public void OnNotificationOK(){
		Time.timeScale = 1;
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		DialogWindow (Dialogs.Notification, false);
	}

	//Depending on _state varaible this function will display game Time.timeScale and game status dialogs
	public void OnGameDecision(GameStates _state){
		if (_gameDecision) {
			return;
		}

		if (_state == GameStates.Win) {
			Time.timeScale = 0;
			PlayerPrefs.SetInt("Unlock Levels",Mathf.Min(_levels.Length,PlayerPrefs.GetInt("Unlock Levels",1)<= PlayerPrefs.GetInt("Level",0)+1 ?PlayerPrefs.GetInt("Unlock Levels",1)+1 :PlayerPrefs.GetInt("Unlock Levels",1)));
			gameplaybutton.SetActive(false);
			DialogWindow (Dialogs.Win, true);
			PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash", 0) + 250);
            if (PlayerPrefs.GetInt("Remove Adds",0)==0){
                AdsManager.Instance.ShowUnityAdmobStartapp();
                AdsManager.Instance.nativeadddestroysmallltopcenter();
                AdsManager.Instance.nativeaddLargebuttonrights();
                AdsManager.Instance.nativeaddsmallbuttonleft();
            }
			print ("Victory");
		} else {
			Time.timeScale = 0;
			gameplaybutton.SetActive(false);
			DialogWindow (Dialogs.Lose, true);
            if (PlayerPrefs.GetInt("Remove Adds",0)==0){
                AdsManager.Instance.ShowHeyzappAmobStartapp();
                AdsManager.Instance.nativeadddestroysmallltopcenter();
                AdsManager.Instance.nativeaddLargebuttonrights();
                AdsManager.Instance.nativeaddsmallbuttonleft();
            }
			print ("Lost");
		}

		_gameDecision = true;
	}

	//This function will lighting of prison alarm
	void handlePrisonAlertLightning(){
		if (!_alarmStatus) {
			return;
		}

		bool _localLoseDecison = _alarmStatus && _loseOnAlarm && _camLose;
		if (_localLoseDecison && !_alarmLoseMessage) {
			Invoke ("loseGame", 2f);
			_alarmLoseMessage = true;
		}
		_prisonLight.intensity = Mathf.PingPong (Time.time * _damping, _alertIntensityMax);
	}

	//This function will lose the game after the alarm delay
	void loseGame(){
		OnGameDecision (GameStates.Lose);
		gameplaybutton.SetActive(false);
	}

	public void OnWeapon(){
		HandleAnimations._instance.handleWeapons();
	}

	public void OnSwitchWeapon(){
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		PlayerWeaponManager._instance._playerWeaponType = 
			PlayerWeaponManager._instance._playerWeaponType == PlayerWeaponManager.WeaponType.Fist ? PlayerWeaponManager.WeaponType.Bat : PlayerWeaponManager.WeaponType.Fist;
		if (PlayerWeaponManager._instance._playerWeaponType == PlayerWeaponManager.WeaponType.Fist) {
			_punchButton.SetActive (false);
			_batButton.SetActive (true);
		} else {
			_batButton.SetActive (false);
			_punchButton.SetActive(true);
		}
		PlayerWeaponManager._instance.stateSetup (PlayerWeaponManager._instance._playerWeaponType);
	}

	public void OnCrouching(){
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		StateManager._instance._crouching = !StateManager._instance._crouching;
	    _crouchingSprite.defaultColor = StateManager._instance._crouching ? Color.red : Color.white;
	}

	public void OnRunning(){
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		StateManager._instance._walk = !StateManager._instance._walk;
		_runningSprite.defaultColor = StateManager._instance._walk ? Color.white : Color.red;
	}

	void getReferences(){
		_gameManagerInstance = this;
		_playerTransform = GameObject.FindGameObjectWithTag ("Player").transform;
	}

	// This global function with its bool parameter will trigger alarm on gameplay
	public void setAlarm(bool _cameraStatus = false){
		_alarmStatus = true;
		_prisonLight.color = _alertColor;
		_camLose = _cameraStatus;
		_alarmAudioSource.Play();
	}

	// This function will activate lock picking mini game
	public void OnPickLocking(){
		_pickingLock = true;
		_mainCamera.cullingMask = _lockPickingState;
	}

	// This function will play level default state
	public void OnPickLockingComplete(){
		_pickingLock = false;
		_mainCamera.cullingMask = _normalState;
	}

	//This function will active and deactivate game status dialogs
	private void DialogWindow(Dialogs _localDialog,bool _windowStatus){
		GameObject _localGameObject = _dialogs [(int)_localDialog];
		_localGameObject.SetActive (_windowStatus);
		_localGameObject.transform.parent.parent.gameObject.SetActive (_windowStatus);
	}

	//Like above function but for pause dialog window
	public void OnPause(){
		_uiAudioSource.PlayOneShot (_buttonClickSound);
        if (PlayerPrefs.GetInt("Remove Adds",0)==0){
            AdsManager.Instance.ShowUnityHeyzappapplovinStartappadmob();
            AdsManager.Instance.nativeadddestroysmallltopcenter();
            AdsManager.Instance.nativeaddLargebuttonrights();
            AdsManager.Instance.nativeaddsmallbuttonleft();
        }
        gameplaybutton.SetActive(false);
        Time.timeScale = 0;
		DialogWindow (Dialogs.Pause, true);
    }

	//Update enemy kill count on screen
	public void setEnemyKillCountText(string _killCount){
		_enemiesKillCount.text = _killCount;
	}

	public void OnResume(){
        if (PlayerPrefs.GetInt("Remove Adds",0)==0){
            AdsManager.Instance.nativesmalltopcenter();
            AdsManager.Instance.nativeadddestroylargeright();
                  AdsManager.Instance.nativeadddestroysmallleft();
        }
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		Time.timeScale = 1;
		gameplaybutton.SetActive(true);
		DialogWindow (Dialogs.Pause, false);
    }

	public void OnRestart(){
        if (PlayerPrefs.GetInt("Remove Adds",0)==0){
            AdsManager.Instance.nativeadddestroylargeright();
                  AdsManager.Instance.nativeadddestroysmallleft();
        }
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		gameplaybutton.SetActive(true);
		Application.LoadLevel ("Gameplay");
	}

	public void OnMainMenu(){
        if (PlayerPrefs.GetInt("Remove Adds",0)==0){
            AdsManager.Instance.nativeadddestroylargeright();
                  AdsManager.Instance.nativeadddestroysmallleft();
        }
        PlayerPrefs.SetInt("justads",0);
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		Application.LoadLevel ("Splash");
	}

	public void OnNext(){
        if (PlayerPrefs.GetInt("Remove Adds",0)==0){
            AdsManager.Instance.nativeadddestroylargeright();
                  AdsManager.Instance.nativeadddestroysmallleft();
        }
		gameplaybutton.SetActive (true);
		PlayerPrefs.SetInt ("justads",1);
		_uiAudioSource.PlayOneShot (_buttonClickSound);
		_nextLevel = true;
		Application.LoadLevel ("Splash");
	}
}
