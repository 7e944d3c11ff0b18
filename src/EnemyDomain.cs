/*
 * Trigger volume that tells its guard whether the player is inside. Enemy only runs its sight
 * check while this flag is set, and exiting lets a later sighting fire its alert again.
 */
using UnityEngine;

public class EnemyDomain : MonoBehaviour {

    [SerializeField]
    private Enemy _enemy;

    void OnTriggerEnter(Collider _other)
    {
        if (_other.gameObject.tag == "Player")
        {
            _enemy._playerInDomain = true;
        }
    }

    void OnTriggerExit(Collider _other)
    {
        if (_other.gameObject.tag == "Player")
        {
            _enemy._playerInDomain = false;
            // The player leaving clears the alarm and contact flags too.
            _enemy._sightAlertAlarmStatus = false;
            _enemy._enemyCollided = false;
        }
    }

}
