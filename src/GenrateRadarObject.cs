/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class GenrateRadarObject : MonoBehaviour {

	void Start () {
	
	}
	

	void Update () {
	
	}
}
