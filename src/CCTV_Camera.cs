using UnityEngine;

public class CCTV_Camera : MonoBehaviour
{

    #region variables

    [SerializeField]
    [Header("General References")]
    SpriteRenderer _fovSpriteRenderer;

    [SerializeField]
    TweenRotation _cameraRotationComponent;

    [SerializeField]
    Enemy[] _enemiesToAlert;

    [SerializeField]
    [Header("Script Settings")]
    float _cameraRotationSpeed;

    [SerializeField]
    Color _normalColor, _enemyDetectedColor;

    [SerializeField]
    bool _indenpendentTriggerAlarm;

    //status
    bool _playerSighted;

    [SerializeField]
    bool _camSightedLoseStatus = true;

    #endregion


    #region game_loop_methods


    // Use this for initialization
    void Start()
    {
        cameraSetup();
    }


    #endregion


    #region private_methods

    void cameraSetup()
    {
        _cameraRotationComponent.duration = _cameraRotationSpeed;
    }

    #endregion


    #region trigger_callbacks

    private void OnTriggerEnter(Collider _other)
    {
        if (_other.gameObject.tag == "Player" && !_playerSighted)
        {
            setPlayerSighted();
        }
        else if (_other.gameObject.tag == "Player")
        {
            //back in view before the reset: call the queued return to normal off
            CancelInvoke();
        }
    }

    private void OnTriggerExit(Collider _other)
    {
        if (_other.gameObject.tag == "Player" && _playerSighted)
        {
            Invoke("setCameraBacktoNormal", 5.0f);
        }
    }
    void setPlayerSighted()
    {
        //send alert to gamemanager
        if (_indenpendentTriggerAlarm)
        {
            Gamemanager._gameManagerInstance.setAlarm(_camSightedLoseStatus);
        }

        //set this state to true
        _playerSighted = true;

        //set color
        _fovSpriteRenderer.color = _enemyDetectedColor;

        //disable the _cameraRotationComponent
        _cameraRotationComponent.enabled = false;

        //send alert to enemies
        alertEnemies(true);
    }

    void setCameraBacktoNormal()
    {
        //set this state to false
        _playerSighted = false;

        //set color
        _fovSpriteRenderer.color = _normalColor;

        //play the tween forward
        _cameraRotationComponent.PlayForward();

        //send reset alert to enemies
        alertEnemies(false);
    }


    void alertEnemies(bool _alertStatus)
    {
        //iterate over all enemies and send alert state
        foreach (Enemy _localEnemies in _enemiesToAlert)
        {
            if (!_localEnemies._enemyDeath)
            {
                if (_alertStatus)
                {
                    _localEnemies.alert();
                }
                else
                {
                    _localEnemies.resetAlert();
                }
            }
        }
    }

    #endregion
}
