using UnityEngine;

public class CharacterAudioManager : MonoBehaviour {

	[SerializeField]
	private AudioClip[] _audioShots;

	[SerializeField]
	private AudioClip[] _playerFootStepClips;

	[SerializeField]
	private AudioClip[] _hitClips;

	[SerializeField]
	private float _crochingSoundThreshold;

	[SerializeField]
	private float _walkingSoundThreshold;

	[SerializeField]
	private float _runningThreshold;

	[SerializeField]
	private AudioClip _punchSound;

	[SerializeField]
	private AudioClip _neckBreakAudioClip;

	public AudioSource _generalAudioSource;
	public AudioSource _shootingAudioSource;
	public AudioSource _footStepsAudioSource;
	public AudioSource _animatorAudioSource;

	[HideInInspector]
	public bool _aimingAudioPlayed;

	public static AudioSource _playAnimatorAudioSourceInstance;

	private StateManager _localStates;

	private float _localLengthCount;

	private int _localFootStepIndex;

	private void Start () {
		_playAnimatorAudioSourceInstance = _animatorAudioSource;
		_localStates = GetComponent<StateManager>();
	}

	// This function will be called from shooting class script
	public void playGunSound(){
		_shootingAudioSource.PlayOneShot(_audioShots[(int)Effects.Shoot]);
	}

	public enum Effects {
		Empty_Gun,
		ReloadGun,
		Aim,
		Shoot
	}

	//This functions plays one shot sound
	public void playEffect(Effects _effect){
		_generalAudioSource.PlayOneShot(_audioShots[(int)_effect]);
	}

	// This funciton will be called through animation events
	public void PlaySound(int _val){
		if(_val > 0){
			_animatorAudioSource.PlayOneShot(_punchSound);
		}
	}
	

	//This function will manage footStep sounds based on normalized time value
	public void footStepsSoundManager(){
		_localLengthCount += 0.01f;
		if(_localStates._onGround){		
			if(_localStates._crouching){
				playFootStepSound(_crochingSoundThreshold);
			}else if(_localStates._walk){
				playFootStepSound(_walkingSoundThreshold);
			}else{
				playFootStepSound(_runningThreshold);
			}
		}
	}

	//This functions plays different types of foot step sounds
	void playFootStepSound(float _soundThreshHold){
		if(_localLengthCount >= _soundThreshHold){
			_footStepsAudioSource.PlayOneShot(_playerFootStepClips[_localFootStepIndex]);
			_localFootStepIndex = _localFootStepIndex + 1 >= _playerFootStepClips.Length ? 0 : _localFootStepIndex + 1;
			_localLengthCount = 0;
		}
	} 

	//If neck is broken this function will play a neck break sound
	public void NeckBreak(){
		_generalAudioSource.PlayOneShot(_neckBreakAudioClip);
	}


	public void playHitClips(){
		_generalAudioSource.PlayOneShot(_hitClips[Random.Range(0,_hitClips.Length)]);
	}

}
