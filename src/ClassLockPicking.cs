/*
 * Runs a timed lock-picking minigame. A door calls init with itself and a time limit, which
 * activates the object, and OnEnable then resets state and starts the pick's swinging tween. A
 * touch freezes that tween and steps the pick's z rotation up and back down on repeating invokes.
 * On each step, any unpicked pin whose x range contains the reference object is counted. Five
 * picks play the unlock tweens, running out of time calls OnGameOver on the door, and disable
 * reports the unlock. Deactivation resets all tweens and pins for the next use.
 */
using UnityEngine;

public class ClassLockPicking : MonoBehaviour
{

    #region variables

    /// <summary>
    /// Per-pin data: the tween moves the pin when it is picked, _offset is the half-width of its
    /// hit range along world x, and _lockStatus marks a pin that has already been counted so it is
    /// picked only once.
    /// </summary>
    [System.Serializable]
    public class PickLocks
    {
        //reference for tweening components
        public TweenPosition _referenceTween;

        //offset for the given position
        public float _offset;

        //locked status 
        public bool _lockStatus;
    }

    /// <summary>
    /// Number of picks that unlocks the door; because each pin counts once, _locks needs at least
    /// this many entries for unlock to be reached.
    /// </summary>
    const int _maxpickCount = 5;

    [Header("Tween Animation Reference")]
    [SerializeField]
    TweenPosition _tweenReference;

    [SerializeField]
    TweenPosition _tweenLockReference;

    [SerializeField]
    TweenRotation _tweenRotatorReference;

    [Header("Other References")]
    [SerializeField]
    UILabel _countDownTimerReference;


    //pin settings
    [Header("Lockpicking Attributes")]
    [SerializeField]
    float _defaultPinHeight;

    [SerializeField]
    float _maxPinHeight, _pinIncrementalValue, _damping;

    [Header("World Space Positional Reference")]
    [SerializeField]
    Transform _referenceObject;

    [Header("Lock Picks")]
    [SerializeField]
    PickLocks[] _locks;

    [SerializeField]
    [Header("Audio Controls")]
    AudioClip[] _localPickLockClips;

    [SerializeField]
    AudioClip _doorOpenSound;

    AudioSource _localPickingSource;

    bool _pinAnimations;

    bool _pickingStatus;

    int _pickCount = 1;

    float _speed = 3.0f;

    DoorManager _localDoorManager;

    float _countDownTime;

    bool _localDecision;
    #endregion

#region unity_methods

    /// <summary>
    /// _speed is assigned before SetActive because OnEnable, which runs on activation, copies
    /// _speed into the pick tween's duration.
    /// </summary>
    public void init(DoorManager _ref,float _countDownTime,float _pinSpeed  = 3.0f)
    {
        _localDoorManager = _ref;
        _speed = _pinSpeed;
        gameObject.SetActive(true);

        this._countDownTime = _countDownTime;
    }

    private void OnEnable()
    {
        _localDecision = false;
        // Counting starts from zero on every activation.
        _pickCount = 0;
        // True while the pick tween is swinging; containerTouched and restorePin flip it around
        // each pick cycle.
        _pinAnimations = true;

        _tweenReference.gameObject.SetActive(true);
        _tweenLockReference.gameObject.SetActive(true);
        _tweenRotatorReference.gameObject.SetActive(true);

        _tweenReference.duration = _speed;
        _tweenReference.PlayForward();
    }

    // Use this for initialization
    void Start()
    {
        _localPickingSource = GetComponent<AudioSource>();
    }


    private void Update()
    {
        if (_localDecision) return;
        
        // Decrements the stored time and truncates it for display: 12.7 seconds left shows 012.
        // Once under one second remains, the truncated 0 triggers game over.
        int _localCount = (int)(_countDownTime -= Time.deltaTime);

        if (_localCount > 0f)
        {
            _countDownTimerReference.text = "Count Down:" + _localCount.ToString("D3");
        }
        else
        {
            _countDownTimerReference.text = "Count Down:000";

            if (!_localDecision)
            {
                alertGameOver();
            }
        }
    }
    #endregion

    #region Execution

    /// <summary>
    /// Setting _localDecision first stops Update from repeating this call; deactivating then runs
    /// OnDisable, which resets the tweens and pins.
    /// </summary>
    void alertGameOver()
    {
        _localDecision = true;
        _localDoorManager.OnGameOver();
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Called on touch. Only when no pick cycle is running does it flip _pinAnimations to false,
    /// freezing the tween below, and start tryLockPick every _damping seconds. Touches during a
    /// cycle just reapply the current enabled state.
    /// </summary>
    public void containerTouched()
    {
        if (!_pickingStatus)
        {
            //change pin animaitons
            _pinAnimations = !_pinAnimations;
            InvokeRepeating("tryLockPick", 0.0f, _damping);
            _pickingStatus = true;
        }
        _tweenReference.enabled = _pinAnimations;
    }

    /// <summary>
    /// One step of the rising phase. Pins are checked at the current position before the angle
    /// moves, then z grows by _pinIncrementalValue until it passes _maxPinHeight. At that point
    /// this repeat is cancelled and restorePin takes over at the same rate.
    /// </summary>
    void tryLockPick()
    {
        //local eulerAngle
        float _eulerAngle = _tweenReference.transform.localEulerAngles.z;

        //check pin hit
        checkPinHit();

        //code for completion of invoke
        if (_eulerAngle <= _maxPinHeight)
        {
            _tweenReference.transform.localEulerAngles += new Vector3(0, 0, _pinIncrementalValue);
        }
        else
        {
            //cancel this invoakation
            CancelInvoke();
            InvokeRepeating("restorePin", 0.0f, _damping);
        }
    }

    /// <summary>
    /// Falling phase: lowers z by the same increment until it is at or below _defaultPinHeight. It
    /// then zeroes the rotation, ends the cycle and flips _pinAnimations back, so the tween resumes
    /// and another touch is accepted.
    /// </summary>
    void restorePin()
    {
        //local eulerAngle
        float _eulerAngle = _tweenReference.transform.eulerAngles.z;

        if (_eulerAngle > _defaultPinHeight)
        {
            _tweenReference.transform.localEulerAngles -= new Vector3(0, 0, _pinIncrementalValue);
        }
        else
        {
            //cancel this invoakation
            CancelInvoke();

            //reset all the values
            _tweenReference.transform.eulerAngles = Vector3.zero;

            //reset picking status
            _pickingStatus = false;

            //change pin animaitons
            _pinAnimations = !_pinAnimations;
            _tweenReference.enabled = _pinAnimations;
        }
    }

    /// <summary>
    /// A pin is hit when the reference object's world x lies within its offset: with pin x 2.0 and
    /// offset 0.25, any x from 1.75 to 2.25 counts. Pins already picked are skipped, so repeated
    /// steps in range don't raise the count again.
    /// </summary>
    void checkPinHit()
    {
        //check for all pin collision
        for (int i = 0; i < _locks.Length; i++)
        {
            //local position referece
            float _pinPosition = _locks[i]._referenceTween.transform.position.x;

            //offset
            float _localOffset = _locks[i]._offset;

            //return object position
            float _objectPos = _referenceObject.transform.position.x;

            //check for range availablity 
            if (_objectPos >= _pinPosition - _localOffset && _objectPos <= _pinPosition + _localOffset)
            {
                if (!_locks[i]._lockStatus)
                {
                    pickLock(_locks[i]._referenceTween);
                    _locks[i]._lockStatus = true;
                }
            }
        }
    }

    /// <summary>
    /// Each newly hit pin raises the count, animates the pin, plays a random click and tests for
    /// unlock.
    /// </summary>
    void pickLock(TweenPosition _reference)
    {
        //increment local pick count
        _pickCount++;

        //play forward current reference
        _reference.PlayForward();

        //play audio source
        playPickLockingSound();

        //check if pickcount is 5
        openDoor();
    }

    void openDoor()
    {
        if (_pickCount >= _maxpickCount)
        {
            unlock();
        }
    }

    /// <summary>
    /// Setting _localDecision stops the countdown, so the timer can't end the game after a
    /// successful pick. The pick is hidden while the lock and rotator tweens play.
    /// </summary>
    void unlock()
    {
        _localDecision = true;
        _tweenReference.gameObject.SetActive(false);

        _tweenLockReference.PlayForward();
        _tweenRotatorReference.PlayForward();

        //play door opening sound
        gateOpeningSound();
    }


    void drawOffsetDisplay()
    {
        for (int i = 0; i < _locks.Length; i++)
        {
            Gizmos.color = Color.red;

            //local position
            Vector3 _localPos = _locks[i]._referenceTween.transform.position;

            //draw line between the region
            Gizmos.DrawLine(_localPos - new Vector3(_locks[i]._offset, 0.0f, 0.0f),
                _localPos + new Vector3(_locks[i]._offset, 0.0f, 0.0f));
        }
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so every index it returns is
    /// valid when the array is non-empty.
    /// </summary>
    void playPickLockingSound()
    {
        //play pick lock click
        _localPickingSource.PlayOneShot(_localPickLockClips[Random.Range(0, _localPickLockClips.Length)]);
    }

    void gateOpeningSound()
    {
        _localPickingSource.PlayOneShot(_doorOpenSound);
    }

    /// <summary>
    /// Reports the unlock to the door and deactivates, which runs OnDisable to reset state for the
    /// next use.
    /// </summary>
    public void disable()
    {
        _tweenLockReference.gameObject.SetActive(false);
        _localDoorManager.OnUnlockDoor();
        gameObject.SetActive(false);
    }

	#endregion

	#region on_scene_disable

	/// <summary>
	/// Rewinds the tweens and pins so the next init starts from a fresh lock; the rotator is only
	/// disabled, not rewound.
	/// </summary>
	private void OnDisable()
    {
        //reset all the tweens
        _tweenReference.ResetToBeginning();
        _tweenLockReference.ResetToBeginning();

        _tweenRotatorReference.enabled = false;

        //reset all pins also
        resetPins();
    }

    void resetPins()
    {
        for (int i = 0; i < _locks.Length; i++)
        {
            _locks[i]._referenceTween.ResetToBeginning();
            _locks[i]._lockStatus = false;
        }
    }

    #endregion
}
