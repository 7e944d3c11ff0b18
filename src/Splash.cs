/*
 * The splash scene resets time scale, keeps the screen awake, tries an interstitial after 3
 * seconds and loads "Main Menu" after 6.
 */
using UnityEngine;

public class Splash : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Time.timeScale = 1.0f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Invoke ("displayAdds", 3.0f);
		Invoke ("loadLevel", 6.0f);

	}

	void displayAdds()
	{
		if(PlayerPrefs.GetInt ("Remove Adds", 0) == 0)
		{
			// Saving "justads" as 1 makes later calls skip the interstitial while that key stays
			// set.
			if(PlayerPrefs.GetInt ("justads",0) == 0)
			{
				AdsManager.Instance.ShowInterstitial();
				PlayerPrefs.SetInt("justads",1);
			}
		}
	}

	void loadLevel ()
	{	
		Application.LoadLevel("Main Menu");
	}
}
