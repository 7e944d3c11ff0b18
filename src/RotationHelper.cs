using UnityEngine;

public class RotationHelper : MonoBehaviour {

	public float multiplier = 1.0f;

	// Update is called once per frame
	void Update () {
		// This turns around the local x axis at multiplier × 10 degrees per second, so 1 gives
		// 10°/s.
		transform.Rotate(Vector3.right * (multiplier*10) * Time.deltaTime);
	}
}
