using UnityEngine;

public class HandleAnimations : MonoBehaviour {

	private Animator _anim;

	private StateManager _states;

	private Vector3 _lookDirection;

	private InputHandler _localInputHandle;

	public static HandleAnimations _instance;

	[HideInInspector]
	public AnimatorStateInfo _currentBaseState;			// a reference to the current state of the animator, used for base layer

	private void Start () {
		setClassInstance();
		_states = GetComponent<StateManager>();
		setupAnimator();
	}

	void Update () {
		_currentBaseState = _anim.GetCurrentAnimatorStateInfo (0);
		AnimatorStateInfo _punchLayerState = _anim.GetCurrentAnimatorStateInfo (3);

		//This if else condition will make sure that while on punch 1,2,3 states camera will not smooth lerped
		if (_punchLayerState.IsName("1") || _punchLayerState.IsName("2") || _punchLayerState.IsName("3")){
			_states._fighting = true;
		}else{
			_states._fighting = false;
		}

		//This function will check for is the crouching is active or not and play default state
		handleCrouching ();

		//Reloading getting updated locally
		_states._reloading = _anim.GetBool (AnimatorHashes._reloading);
		_anim.SetBool (AnimatorHashes._aim, _states._aiming);
		if(!_states._canRun){
			_anim.SetFloat(AnimatorHashes._forward, _states._vertical , 0.1f , Time.deltaTime);
			_anim.SetFloat(AnimatorHashes._sideways, _states._horizontal , 0.1f , Time.deltaTime);
		}else{
			if(_states._fighting){
				return;
			}
			float _animationSpeed = Mathf.Abs(_states._horizontal) + Mathf.Abs(_states._vertical);
			_animationSpeed = _animationSpeed > 0 ? _states._walk||_states._aiming? 0.5f:1 : _animationSpeed;
			_anim.SetFloat(AnimatorHashes._forward , _animationSpeed , 0.1f , Time.deltaTime);
		}
	}

	//This function will setup up the animator reference when game is loaded
	void setupAnimator(){
		_anim = GetComponent<Animator>();
	}

	//This function will directly reload clip and set its default state
	public void startReload(){
		if (!_states._reloading) {
			_anim.SetTrigger (AnimatorHashes._reload);
			_states._audioManager.playEffect(CharacterAudioManager.Effects.ReloadGun);
		}
	}
	//This function will call animation trigger depending on current player weapon fists or bat
	public void handleWeapons(){
		//First condition will prevent while on crouching player will not play any weapon state
		if (_states._crouching || _states._takingDown) {
			return;
		}
		if (_states._batEquipped) {
			_anim.SetTrigger (AnimatorHashes._batCombo);
		} else if (_states._fistEquipped) {
			_anim.SetTrigger(AnimatorHashes._punchCombo);
		}
	}

	//This function will handle either the player should be crouched or not
	public void handleCrouching(){
		if (_states._crouching && !_anim.GetBool (AnimatorHashes._crouching)) {
			_anim.SetBool(AnimatorHashes._crouching, _states._crouching);
		} else if(!_states._crouching && _anim.GetBool(AnimatorHashes._crouching)){
			_anim.SetBool(AnimatorHashes._crouching, _states._crouching);
		}
	}

	//This function will set class ref
	void setClassInstance(){
		_instance = this;
	}

}
