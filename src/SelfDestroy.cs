/*
 * Destroys its GameObject m_time seconds after Start, one second by default.
 */
using UnityEngine;

public class SelfDestroy : MonoBehaviour {
	
	public float m_time=1f;
	
	void Start (){
		Destroy(gameObject,m_time);
	}
}
