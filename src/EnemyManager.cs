/*
 * Counts enemy kills, shows progress as "current/total" through Gamemanager, activates doors at
 * set kill counts and ends the level once enough enemies die. Other code reaches it through the
 * static _instance set in Start.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    #region variables

    [SerializeField]
    [Header("Atrribute References")]
    GameObject[] _doortoActivate;

    [SerializeField]
    int[] _killCountToActivateDoor;

    [SerializeField]
    [Header("Enemy Manager")]
    int _enemiesToKill;

    [SerializeField]
    bool _displayNotification;

    [SerializeField]
    string _notificationMessage;

    int _currentDoorIndex, _currentKillCount;

    //instance
    public static EnemyManager _instance;

    [SerializeField]
    bool _sendWinMessage = true;

    #endregion

    #region unity_methods

    private void Start()
    {
        //set current kill count
        setKillCount();

        //cache out singalton instance
        _instance = this;
    }


    #endregion

    #region exectuion
    public void OnEnemyKill(bool _openDoorCheck)
    {
        _currentKillCount += 1;

        // Doors open in array order: with thresholds {2, 5}, the second kill activates door 0 and
        // the fifth activates door 1. The match is exact, so a threshold reached on a kill
        // reported with _openDoorCheck false is passed over.
        if (_openDoorCheck && _currentDoorIndex < _killCountToActivateDoor.Length
            && _killCountToActivateDoor[_currentDoorIndex] == _currentKillCount)
        {
            _doortoActivate[_currentDoorIndex].gameObject.SetActive(true);
            _currentDoorIndex++;
        }
        //check if the enemy has been killed then game won
        if (_currentKillCount >= _enemiesToKill)
        {
            //send message
            if (_displayNotification)
            {
                Gamemanager._gameManagerInstance.displayNotificaitonDialog(_notificationMessage);
            }

            // The win is delayed two seconds, so the notification comes before the outcome.
            Invoke("winGame", 2.0f);
        }

        setKillCount();

    }

    void winGame()
    {
        if (_sendWinMessage)
        {
            Gamemanager._gameManagerInstance.OnGameDecision(Gamemanager.GameStates.Win);
        }
    }

    void setKillCount()
    {
        Gamemanager._gameManagerInstance.setEnemyKillCountText(
        _currentKillCount + "/" + _enemiesToKill);
    }

    #endregion

}
