using UnityEngine;

public class PinchRandomizer : MonoBehaviour {

	/// <summary>
	/// This is the largest pitch shift either way: 0.1 turns pitch 1 into anything from 0.9 to 1.1.
	/// </summary>
	public float m_PinchRandom;
	private AudioSource m_Source;
	// Use this for initialization
	void Start () {
	
		//the source of the sound
		m_Source=GetComponent<AudioSource>();
		//add the randomness
		m_Source.pitch+=Random.Range(-m_PinchRandom,m_PinchRandom);

	}
}
