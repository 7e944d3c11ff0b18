/*
 * Keeps the player's health and shows it as a fill ratio. Each hit plays a random damage effect
 * and a hit sound, and reaching zero reports a loss to Gamemanager.
 */
using UnityEngine;

public class PlayerHealthManager : MonoBehaviour 
{
	[SerializeField]UISprite _playerHealth;
	[SerializeField]float _playerMaxHealth;
	[HideInInspector]public float _currentHealth;
	[SerializeField]ParticleSystem[] _demageEffects;
	public static PlayerHealthManager _instance = null;
	CharacterAudioManager _localAudioManager;
	
	// Use this for initialization
	void		Start () 
	{
		_currentHealth = _playerMaxHealth;
		_localAudioManager = GetComponent<CharacterAudioManager>();
		setClassInstance();
	}
	
	public void		OnApplyDemage(float _ammount)
	{
		// The integer Random.Range excludes its upper bound, and the array must not be empty.
		_demageEffects[Random.Range(0,_demageEffects.Length)].Play(true);
		_localAudioManager.playHitClips();
		_currentHealth -= _ammount;
		if(_currentHealth <=0)
		{
			_currentHealth = 0;
			_playerHealth.fillAmount = 0;
			Gamemanager._gameManagerInstance.OnGameDecision(Gamemanager.GameStates.Lose);
		}
		else
		{
			// For example, 75 out of 100 health gives a fill of 0.75.
			_playerHealth.fillAmount = _currentHealth/_playerMaxHealth;
		}

	}
	
	void		setClassInstance()
	{
		_instance = this;
	}
	
}
