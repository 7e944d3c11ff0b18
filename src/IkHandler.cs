using UnityEngine;

public class IkHandler : MonoBehaviour {

	Animator _anim;
	StateManager _states;

	float _targetWeight;
	public float _lookWeight = 1;
	
	#region SHOULDER RIG VARS

	public float _bodyWeight = 0.8f;
	public float _headWeight = 1;
	public float _clampWeight = 1;

	public Transform _weaponHolder;
	public Transform _rightShoulder;
	public Transform _overrideLookTarget;
	public Transform _rightHandIkTarget;
	public float _rightHandIkWeight;
	public Transform _leftHandIkTarget;
	public float _leftHandIkWeight;
	#endregion

	Transform _aimHelper;

	HandleAnimations _localAnimationsHandler;
	InputHandler _localIputHandler;

	void Start () {
		_aimHelper = new GameObject().transform;
		_anim = GetComponent<Animator>();
		_states = GetComponent<StateManager>();
		_localAnimationsHandler = GetComponent<HandleAnimations> ();
		_localIputHandler = GetComponent<InputHandler> ();
	}

	//Inverse kinematics weights for gun aiming
	void Sample(){
		if (!_states._gunEquipped || _localAnimationsHandler._currentBaseState.IsName ("Break Neck")) {
			return;
		}

		//this function will directly send object to Shoulder from right hand bone
		if (_rightShoulder == null) {
			_rightShoulder = _anim.GetBoneTransform (HumanBodyBones.RightShoulder);
		} else {
			_weaponHolder.position = _rightShoulder.position;
		}

		//if aiming state is not active reload mode .... whipe this iterator values
		if (_states._aiming && !_states._reloading) {
			Vector3 lookDirection = _aimHelper.position - transform.position;
			var hAngle = Vector3.Angle (transform.forward, lookDirection);
			if (hAngle < 90) {
				_targetWeight = 1;
			} else {
				_targetWeight = 0;
			}
		} else {
			_targetWeight = 0;
		}
		float _aimingSpeed = _states._aiming ? 5 : 30;//this handles aiming ik speed
		_lookWeight = Mathf.Lerp (_lookWeight, _targetWeight, Time.deltaTime * _aimingSpeed); // Smothing weight value transition
		_rightHandIkWeight = _lookWeight;//right hand will be active for the long
		float _mixWeight = _states._aiming ? 1 : 0;
		if (!_states._reloading) {
			_leftHandIkWeight = _mixWeight - _anim.GetFloat (AnimatorHashes._leftHandIkWeightHandle);//this handle left hand ik weight 
		}else {
			_leftHandIkWeight = 0; // no left hand ik while reloading
		}
		handleShoulderRotation ();//this will rotate the shoulders around while switching between states that is aiming and not aiming
	}

	//This function has it purpose to move shoulders and other refrences as its name
	private void handleShoulderRotation(){
		_aimHelper.position = Vector3.Lerp (_aimHelper.position, _states._lookPosition, Time.deltaTime * 5);
		_weaponHolder.LookAt (_aimHelper.position);
		_rightHandIkTarget.parent.transform.LookAt (_aimHelper.position);
	}

	void OnAnimatorIK () {
		if (!_states._gunEquipped) {
			if (_localAnimationsHandler._currentBaseState.IsName ("Break Neck")) {
				_states._takingDown = true; // Make sure the weapon switching is false
				float _leftWeight = _anim.GetFloat (AnimatorHashes._leftHandIKWeight); // left hand weight variables updates form the animation curves
				float _rightWeight = _anim.GetFloat (AnimatorHashes._rightHandIKWeight);// Right hand weight variable updates from the animaiton curves

				//Left Hand
				_anim.SetIKPositionWeight (AvatarIKGoal.LeftHand, _leftWeight);
				_anim.SetIKPosition (AvatarIKGoal.LeftHand, _localIputHandler._enemyReference._enemyTakeDownLeftHand.position);
				_anim.SetIKRotationWeight (AvatarIKGoal.LeftHand, _leftWeight);
				_anim.SetIKRotation (AvatarIKGoal.LeftHand, _localIputHandler._enemyReference._enemyTakeDownLeftHand.rotation);

				//Right Hand
				_anim.SetIKPositionWeight (AvatarIKGoal.RightHand, _rightWeight);
				_anim.SetIKPosition (AvatarIKGoal.RightHand, _localIputHandler._enemyReference._enemyTakeDownRightHand.position);
				_anim.SetIKRotationWeight (AvatarIKGoal.RightHand, _rightWeight);
				_anim.SetIKRotation (AvatarIKGoal.RightHand, _localIputHandler._enemyReference._enemyTakeDownRightHand.rotation);
			}else{
				_states._takingDown = false;
			}
			return;
		}
		Sample ();//gun aiming weights for this IK pass
		//Directly setup up of previous vars to the animator or game
		_anim.SetLookAtWeight (_lookWeight,_bodyWeight,_headWeight,_headWeight,_clampWeight);
		_anim.SetLookAtPosition (_overrideLookTarget != null ? _overrideLookTarget.position : _states._lookPosition);
		if(_leftHandIkTarget)
		{
			_anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, _leftHandIkWeight);
			_anim.SetIKPosition(AvatarIKGoal.LeftHand, _leftHandIkTarget.position);
			_anim.SetIKRotationWeight(AvatarIKGoal.LeftHand, _leftHandIkWeight);
			_anim.SetIKRotation(AvatarIKGoal.LeftHand, _leftHandIkTarget.rotation);
		}
		if(_rightHandIkTarget)
		{
			_anim.SetIKPositionWeight(AvatarIKGoal.RightHand, _rightHandIkWeight);
			_anim.SetIKPosition(AvatarIKGoal.RightHand, _rightHandIkTarget.position);
			_anim.SetIKRotationWeight(AvatarIKGoal.RightHand, _rightHandIkWeight);
			_anim.SetIKRotation(AvatarIKGoal.RightHand, _rightHandIkTarget.rotation);
		}
	}
}
