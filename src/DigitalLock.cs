/*
 * Runs a timed keypad minigame. init stores the door and time limit and activates the object, and
 * OnEnable then resets tries and text, generates three distinct four-digit codes shown on labels
 * and picks one of them as the answer. Keypad buttons append their GameObject names to the entry,
 * and OnReturn compares that entry with the chosen code. The door is told of an unlock two seconds
 * after success, or of game over when tries or time run out. _localDecision ends the countdown and
 * submissions once an outcome is reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class DigitalLock : MonoBehaviour
{
    #region variables

    [Header("Lock Reference's")]
    [SerializeField]
    UILabel _passwordField;

    [SerializeField]
    UILabel _triesCount;

    [SerializeField]
    UILabel _countDownTimer;


    /// <summary>
    /// Labels that show the generated codes, one per code in index order.
    /// </summary>
    [SerializeField]
    UILabel[] _combinations;

    [Header("Audio Control's")]
    [SerializeField]
    AudioClip
       _lockButtonClick, _accessGranted, _accessDenied;

    int[] _passwords;

    AudioSource _localAudioSource;

    int _rightPasswordIndex;

    DoorManager _localDoorManager;

    float _countDownTime;

    bool _localDecision;

    string _passwordString = "Enter Code";

    int _triesCounter = 3;


    #endregion

    #region unity_methods


    public void init(DoorManager _ref, float _countDownTime)
    {
        _localDoorManager = _ref;

        this._countDownTime = _countDownTime;

        // Shows the starting time at once, truncated: 45.9 shows 045.
        _countDownTimer.text = "Time:" + ((int)_countDownTime).ToString("D3");

        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        _localDecision = false;
        _triesCounter = 3;
        _passwordString = "Enter Code";

        _passwordField.text = _passwordString;
        _triesCount.text = "Try:" + _triesCounter.ToString();

        // The int overload of Random.Range excludes 3, so the correct code is index 0, 1 or 2.
        _rightPasswordIndex = Random.Range(0, 3);
        genratePasswords();
    }

    // Use this for initialization
    void Start()
    {
        _localAudioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        //if the local decision is true return back
        if (_localDecision) return;


        // Truncating the remaining time means the lock fails once less than one second remains,
        // not at exactly zero.
        int _localCount = (int)(_countDownTime -= Time.deltaTime);

        if (_localCount > 0)
        {
            _countDownTimer.text = "Time:" + _localCount.ToString("D3");
        }
        else
        {
            _localDecision = true;

            _countDownTimer.text = "Time:000";

            _localDoorManager.OnGameOver();

            gameObject.SetActive(false);
        }
    }

    #endregion

    #region board_click_handling_methods

    /// <summary>
    /// Takes the digit from the pressed button's name. A placeholder or denial message is replaced
    /// by the first digit; otherwise digits are appended up to four characters and extra presses
    /// are ignored. "Access Granted" is longer than four characters, so presses after success
    /// change nothing.
    /// </summary>
    public void OnDigitEnter(GameObject _referenceObject)
    {
        playAudioSource(_lockButtonClick);

        if (_passwordString == "Enter Code" || _passwordString == "Access Denied")
        {
            _passwordString = _referenceObject.name;
        }
        else if (_passwordString.Length < 4)
        {
            _passwordString += _referenceObject.name;
        }

        _passwordField.text = _passwordString;
    }

    public void OnBackSpace()
    {
        playAudioSource(_lockButtonClick);
        // Removes characters only from typed digits and leaves the placeholder and denial messages
        // intact.
        if (_passwordString.Length > 0 && _passwordString != "Enter Code" && _passwordString != "Access Denied")
        {
            _passwordString = _passwordString.Remove(_passwordString.Length - 1, 1);
        }
        _passwordField.text = _passwordString;
    }

    public void OnReturn()
    {
        // Blocks repeat submissions during the two-second wait after success and after game over.
        if (_localDecision) return;

        // Compares the typed text with the code's decimal string, so 4821 must be typed as 4821; a
        // partial entry such as 482 fails and costs a try.
        if (_passwordString == _passwords[_rightPasswordIndex].ToString())
        {
            //play audio source
            playAudioSource(_accessGranted);

            //set local decision to true    
            _localDecision = true;

            //set all the thing inside this manager
            Invoke("unlocking", 2.0f);

            setPasswordString("Access Granted");
        }
        else
        {
            setPasswordString("Access Denied");

            //play audio source
            playAudioSource(_accessDenied);

            //handle taries
            handleTries();
        }
    }

    /// <summary>
    /// Invoked two seconds after success, so the granted message and sound come before the door
    /// reacts.
    /// </summary>
    void unlocking()
    {
        _localDoorManager.OnUnlockDoor();
        gameObject.SetActive(false);
    }


    void setPasswordString(string _message)
    {
        _passwordString = _message;
        _passwordField.text = _passwordString;
    }
    #endregion


    #region tries_handling

    /// <summary>
    /// Three tries per activation: the third wrong code ends the game through the door manager.
    /// </summary>
    void handleTries()
    {
        //decrement by one
        _triesCounter--;

        //render on ui
        _triesCount.text = "Try:" + _triesCounter.ToString();

        //check if counter is 0 / game over
        if (_triesCounter <= 0)
        {
            _localDecision = true;
            _localDoorManager.OnGameOver();
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region play_audio

    void playAudioSource(AudioClip _localClip)
    {
        _localAudioSource.PlayOneShot(_localClip);
    }

    #endregion


    #region recursive_password_generation

    //this method generates password recursally
    void genratePasswords()
    {
        _passwords = new int[3];

        // The new array is all zeros and generated codes are at least 1000, so slots not yet
        // filled can't match a new code.
        recursivePasswordGenration(3, _passwords, 0);

        //serve this on ui 
        int _index = 0;
        // Label i shows code i.
        foreach (UILabel _individualLabel in _combinations)
        {
            _individualLabel.text = _passwords[_index].ToString();
            _index++;
        }
    }

    //this function takes care of all recursive operations
    void recursivePasswordGenration(int _totlaPasswordsToGenrate,
        int[] _referencePassoword = null, int _currentDepth = 0)
    {
        //terminate function at end of lenght
        if (_currentDepth > _totlaPasswordsToGenrate - 1)
        {
            return;
        }

        //genrate random number 
        _referencePassoword[_currentDepth] = Random.Range(1000, 9999);

        //check for duplication of the entered password
        bool _localStatus = true;

        //check all for same passwords
        for (int i = 0; i < _referencePassoword.Length; i++)
        {
            if (i == _currentDepth)
            {
                continue;
            }

            if (_referencePassoword[i] == _referencePassoword[_currentDepth])
            {
                _localStatus = false;
                break;
            }
        }

        // A duplicate retries the same depth with a fresh random number, while a unique code moves
        // on to the next slot; recursion stops once all three are filled. Each retry adds one
        // level of recursion.
        if (!_localStatus)
        {
            recursivePasswordGenration(_totlaPasswordsToGenrate, _referencePassoword, _currentDepth);
        }
        else
        {
            recursivePasswordGenration(_totlaPasswordsToGenrate, _referencePassoword, _currentDepth + 1);
        }
    }
    #endregion




}
