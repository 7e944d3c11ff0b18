/*
 * Acts as a door's trigger. When the player enters, it starts either the classic or the digital
 * lock minigame held by Gamemanager, passing itself and the time limit, and tells Gamemanager that
 * picking has begun. The lock calls back OnUnlockDoor or OnGameOver. Both end the picking state
 * and deactivate this object so the trigger can't fire again. A success also opens the door,
 * toggles the listed objects, shows a notification and can end the level with a win.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorManager : MonoBehaviour
{
    #region variables

    public enum LockType
    {
        Classic, Digital
    }

    [SerializeField]
    [Header("Lock Settings")]
    LockType _lockType;

    [SerializeField]
    float _timeLimit;

    [SerializeField]
    bool _sendGameWinMessage;

    [SerializeField]
    [Header("Lock Reference's")]
    [Header("Door Animation Reference")]
    TweenPosition _doorTweenReference;

    ClassLockPicking _classicLock;

    DigitalLock _digitalLocks;

    [SerializeField]
    float _lockSpeed = 3.0f;

    [SerializeField]
    [Header("Enemy and Environment References")]
    List<GameObject>
        _objectToActivate = new List<GameObject>();

    [SerializeField]
    List<GameObject> _objectsToDActivate = new List<GameObject>();

    #endregion


    #region unity_methods

    // Use this for initialization
    void Start()
    {
        // The lock references come from Gamemanager in Start, so Gamemanager's instance must be
        // set before this runs.
        _classicLock = Gamemanager._gameManagerInstance._classicLockReference;

        _digitalLocks = Gamemanager._gameManagerInstance._digitalLockReference;
    }

    //on lock open
    public void OnUnlockDoor()
    {
        // Plays the door's opening tween; the trigger object is switched off separately below.
        _doorTweenReference.PlayForward();

        //set the normal state
        normalState();

        gameObject.SetActive(false);

        // Activates and deactivates the listed objects after the door opens, for example to bring
        // in enemies or change the environment.
        handleObjectStates();

        //send notification
        Gamemanager._gameManagerInstance.displayNotificaitonDialog("Lock Opened Successfully.");


        //send game won message
        if (_sendGameWinMessage) Invoke("winMessge", 2.0f);
    }

    void winMessge()
    {
        Gamemanager._gameManagerInstance.OnGameDecision(Gamemanager.GameStates.Win);
    }


    void handleObjectStates()
    {
        //handle all activating devices
        foreach (GameObject _individualGO in _objectToActivate)
        {
            _individualGO.SetActive(true);
        }

        //handle all inactive devices
        foreach (GameObject _individualGo in _objectsToDActivate)
        {
            _individualGo.SetActive(false);
        }
    }


    public void OnGameOver()
    {
        gameObject.SetActive(false);
        normalState();

        Gamemanager._gameManagerInstance.OnGameDecision(Gamemanager.GameStates.Lose);
    }

    private void OnTriggerEnter(Collider _other)
    {
        if (_other.gameObject.tag == "Player")
        {
            if (_lockType == LockType.Classic)
            {
                // _lockSpeed is passed as the pin speed and applies only to the classic lock.
                _classicLock.init(this, _timeLimit, _lockSpeed);
            }
            else
            {
                _digitalLocks.init(this,_timeLimit);
            }
            unlockingState();
        }
    }

	#endregion

	public void disableObject(GameObject _referenceObject)
	{
		_referenceObject.SetActive(false);
	}

    #region gamestate_setter

    void unlockingState()
    {
        Gamemanager._gameManagerInstance.OnPickLocking();
    }

    void normalState()
    {
        Gamemanager._gameManagerInstance.OnPickLockingComplete();
    }

    #endregion



}
