/*
 * Returns true only if a linecast from the player's cast point first hits a collider with the
 * given tag, and the player-to-target direction has a dot product with the target's forward of at
 * least the threshold. Trigger colliders are ignored.
 */
using UnityEngine;

public class PlayerGeneralFunctions : MonoBehaviour 
{
	public static bool		canTakeDownEnemy( Vector3 _lineCastPosition , Vector3 _playerPosition ,  Vector3 _enemyForward,Vector3 _targetPosition, LayerMask _layerMaskToApply, string _targetObjectTag , float _takeDownThreshold)
	{
		RaycastHit _collisionHit;
		if(Physics.Linecast( _lineCastPosition , _targetPosition , out _collisionHit, _layerMaskToApply, QueryTriggerInteraction.Ignore) && _collisionHit.collider.tag == _targetObjectTag)
		{
			Vector3 _directionFromPlayerToEnemy = ( _targetPosition - _playerPosition).normalized;
			if(Vector3.Dot(_directionFromPlayerToEnemy , _enemyForward) >= _takeDownThreshold)
			{
				return true;
			}
		}
		return false;
	}
	
}
