/*
 * Each physics step, reads desktop axes or the mobile joystick into public fields, copies the
 * movement axes, shoot flag and run permission into the sibling StateManager, and then eases the
 * camera toward targets chosen from those states. The aim state picks the camera distance and the
 * field of view. Firing widens the view and raises the shake speed. A ray from the pivot pulls the
 * camera in front of any wall. The trigger callbacks keep _enemyReference and
 * StateManager._canTakeDown current, and the public takeingDownEnemy and enemyTakenDown start and
 * end a take-down.
 */
using UnityEngine;


/// <summary>
/// Reads input every physics step (the crouch key every frame), copies it into StateManager, and
/// drives the camera distance, shake, field of view, footstep meter and take-down checks.
/// </summary>
public class InputHandler : MonoBehaviour 
{	
	/// <summary>
	/// Holds the pivot's local Y and Z target. handleCameraPivotPositioning uses entry 0 when
	/// standing and entry 1 when crouching, so the array needs at least two entries.
	/// </summary>
	[System.Serializable]
	public class CameraFOVHandler
	{
		public float _yLimits;
		public float _zlimits;
	}

	/// <summary>
	/// Chooses the input source each step. The crouch key is only read in Desktop mode.
	/// </summary>
	[SerializeField]InputMode _currentInputMode;

	/// <summary>
	/// Mobile mode writes only _horizontal and _vertical, so the other input fields keep their last
	/// values.
	/// </summary>
	[HideInInspector]public float _horizontal;
	[HideInInspector]public float _vertical;
	[HideInInspector]public float _mouse1;
	[HideInInspector]public float _mouse2;
	[HideInInspector]public float _fire3;
	[HideInInspector]public float _middleMouse;
	[HideInInspector]public float _mouseX;
	[HideInInspector]public float _mouseY;

	[HideInInspector]
	public Camera_Follow _cameraProperties;
	Transform _camPivot;
	[HideInInspector]public Transform _camTransform;
	ShakeCamera _shakeCamera;

	StateManager _states;

	/// <summary>
	/// Targets are recomputed every step in updateStates. The current values ease toward them.
	/// _actualZ is _targetZ shortened by the wall check, and negative Z places the camera behind
	/// the pivot.
	/// </summary>
	float _targetFOV;
	float _currentFOV;
	float _targetZ;
	float _actualZ;
	float _currentZ;
	public float _normalFOV = 60;
	public float _aimingFOV = 40;
	public float _cameraNormalZ = -2f;
	public float _cameraAimingZ = -0.86f;
	
	float _targetShake;
	float _currentShake;
	public float _shakeRecoil = 0.5f;
	public float _shakeMovement = 0.3f;
	public float _shakeMin = 0.1f;

	[SerializeField]LayerMask _layerMask;
	Camera _mainCamera;
	[SerializeField]LineRenderer _gunLaserRenderer;
	[SerializeField]GameObject _gunLaserHitPoint;

	[SerializeField] CameraFOVHandler[] _fovValuesHandler;

	[SerializeField]Transform _pistolObjectTransform;
	[SerializeField]Transform _aimingPistolCoordinates;
	[SerializeField]Transform _idlePistolCoordiantes;
	[SerializeField] Transform _playerLineCastPoint;
	[SerializeField]LayerMask _cameraDetectionMask;
	/// <summary>
	/// Footstep meter level in the range 0 to 1, copied into the UI fill each step.
	/// </summary>
	public float _walkingSound;

	/// <summary>
	/// Set by the trigger callbacks. It is cleared by OnTriggerExit, or four seconds after
	/// enemyTakenDown.
	/// </summary>
	[HideInInspector]
	public Enemy _enemyReference;
	Animator _localAnimator;
	AnimatorStateInfo _localAnimatorState;

	public enum InputMode
	{
		Mobile =0,
		Desktop = 1
	}

	[SerializeField] UISprite _footStepsHandling;


	[HideInInspector]
	public static InputHandler _scriptReference = null;

	void OnEnable()
	{
		_scriptReference = this;		
	}
	
	// Use this for initialization
	void Start () 
	{
		_cameraProperties = Camera_Follow.getInstance();
		_localAnimator = GetComponent<Animator>();
		_localAnimatorState = _localAnimator.GetCurrentAnimatorStateInfo(3);
		_camPivot = _cameraProperties._pivot;
		_camTransform = _camPivot.GetChild(0);
		_shakeCamera = _camTransform.GetComponentInChildren<ShakeCamera>();
		_mainCamera = _shakeCamera.GetComponent<Camera>();
		_states = GetComponent<StateManager>();
		// Replaces the serialized mask with every layer except the player's own. For example, on
		// layer 8 it clears only bit 8 (256). StateManager receives the same mask.
		_layerMask = ~(1 << gameObject.layer);
		_states._layerMask = _layerMask;
	}
	#region Input Handling Layer
	void FixedUpdate()
	{
		// Order matters. updateStates copies the axes just read and sets the camera Z and FOV
		// targets for the aim state. handleShake then adds to the FOV target, and cameraCollisions
		// reads the Z target.
		handleInput();
		updateStates();
		handleFootSteps();
		handleShake();
		cameraCollisions(_layerMask);
	}

	/// <summary>
	/// Moves the meter at one unit per second toward 1 when running, 0.5 when walking, 0.3 when
	/// crouching and 0 when standing still. For example, running from 0 for half a second reaches
	/// 0.5.
	/// </summary>
	void	handleFootSteps()
	{

		if(_horizontal !=0 || _vertical != 0)
		{
			if(!_states._walk &&  !_states._crouching)
			{
				_walkingSound = Mathf.MoveTowards(_walkingSound, 1, Time.deltaTime * 1f);
			}
			else if(_states._walk  && !_states._crouching)
			{
				_walkingSound = Mathf.MoveTowards(_walkingSound, 0.5f, Time.deltaTime * 1f);
			}
			else
			{
				_walkingSound = Mathf.MoveTowards(_walkingSound, 0.3f, Time.deltaTime * 1f);
			}
		}
		else
		{
			_walkingSound = Mathf.MoveTowards(_walkingSound, 0, Time.deltaTime * 1f);
		}
		_footStepsHandling.fillAmount = _walkingSound;
	}
	void	Update()
	{
		// A key press lasts one frame, which may hold no physics step or several, so the crouch key
		// is read here. Stopped time keeps it as it was.
		if(_currentInputMode == InputMode.Desktop && Time.timeScale > 0 && Input.GetKeyDown (KeyCode.C))
		{
			_states._crouching = !_states._crouching;
		}
		// While a take-down lasts, the player is pinned to the enemy's take-down point every
		// frame.
		if(_states._takingDown)
		{
			takingDownPositioning();
		}
	}

	/// <summary>
	/// Copies the world pose of the aiming anchor or the idle anchor onto the pistol.
	/// </summary>
	void	handlePistolPosition()
	{
		Transform _pistolCoordinates = _states._aiming? _aimingPistolCoordinates : _idlePistolCoordiantes;
		_pistolObjectTransform.transform.position = _pistolCoordinates.position;
		_pistolObjectTransform.transform.rotation =	 _pistolCoordinates.rotation;
	}

	void	handleInput()
	{
		if(_currentInputMode == InputMode.Desktop)
		{
			handleDesktopInput();
		}
		else
		{
			handleMobileInput();
		}
	}
	
	void	handleDesktopInput()
	{
		_horizontal = Input.GetAxis("Horizontal");
		_vertical = Input.GetAxis("Vertical");
		_mouse1  = Input.GetAxis("Fire1");
		_mouse2 = Input.GetAxis("Fire2");
		// The take-down button's visibility follows _canTakeDown every step, in both input modes.
		Gamemanager._gameManagerInstance._enemyTakeDownButton.gameObject.SetActive(_states._canTakeDown);
		_middleMouse = Input.GetAxis("Mouse ScrollWheel");
		_mouseX = Input.GetAxis("Mouse X");
		_mouseY = Input.GetAxis("Mouse Y");
		_fire3 = Input.GetAxis("Fire3");
	}
	public void	takeingDownEnemy()
	{
		// Requires _enemyReference to be set whenever _canTakeDown is true. Clearing the flag
		// hides the button on the next step and blocks a second start.
		if(_states._canTakeDown && !_states._takingDown)
		{	
			takingDownPositioning();
			_localAnimator.SetTrigger(AnimatorHashes._takeDown);
			_enemyReference.takeEnemyDown();
			_states._canTakeDown = false;
		}
	}
	public void	enemyTakenDown()
	{
		_states._canTakeDown = false;
		// Invoke finds the method by its name string, so renaming resetenemyReference breaks this
		// call silently.
		Invoke("resetenemyReference", 4);
	}
	void	resetenemyReference()
	{
		_enemyReference = null;
	}

	void	handleMobileInput()
	{
		_horizontal = Joystick._joyStickOutput.x;
		_vertical = Joystick._joyStickOutput.y;
		Gamemanager._gameManagerInstance._enemyTakeDownButton.gameObject.SetActive(_states._canTakeDown);
	}
	void 	updateStates()
	{
		_states._canRun = !_states._aiming;
		_states._horizontal = _horizontal;
		_states._vertical = _vertical;
		// Shooting needs an equipped gun and a positive Fire1 axis.
		_states._shoot = _states._gunEquipped && _mouse1 > 0;
		_targetZ = _states._aiming ? _cameraAimingZ : _cameraNormalZ;
		_targetFOV = _states._aiming ? _aimingFOV : _normalFOV;
		handleCameraPivotPositioning();
	}

	void	handleShake()
	{
		// The +5 cannot pile up, because updateStates resets _targetFOV each step. For example,
		// aiming while firing targets 45.
		if(_states._shoot && _states._handleShooting._currentBullts > 0)
		{
			_targetShake = _shakeRecoil;
			_targetFOV += 5;
		}
		else if (_states._vertical != 0 || _states._horizontal != 0)
		{
			_targetShake = _shakeMovement;
		}
		else
		{
			_targetShake = _shakeMin;
		}


		// With the default 0.02 s fixed step, t is 0.2, so each step closes 20% of the remaining
		// gap.
		_currentShake = Mathf.Lerp(_currentShake,_targetShake, Time.deltaTime * 10);
		_shakeCamera.positionShakeSpeed = _currentShake;

		_currentFOV = Mathf.Lerp(_currentFOV, _targetFOV, Time.deltaTime * 5);
		_mainCamera.fieldOfView = _currentFOV;
	}

	void	cameraCollisions(LayerMask _layerMask)
	{
		Vector3 _targetPosition = _camPivot.TransformPoint(Vector3.zero);
		// Points from the pivot toward the camera's current position. The ray length is
		// |_targetZ|, so the default of -2 checks 2 units.
		Vector3 _cameraDirection = _camTransform.TransformPoint(Vector3.zero) - _camPivot.TransformPoint(Vector3.zero);
		_actualZ = _targetZ;
		RaycastHit _hit;

		if(Physics.Raycast(_targetPosition, _cameraDirection, out _hit, Mathf.Abs(_targetZ), _cameraDetectionMask, QueryTriggerInteraction.Ignore))
		{
			// Negated so the camera sits at the hit distance on the pivot's rear side.
			_actualZ = -Vector3.Distance(_camPivot.position, _hit.point);
		}

		// Eases faster than the FOV, closing 30% of the gap per 0.02 s step.
		_currentZ = Mathf.Lerp(_currentZ, _actualZ, Time.deltaTime * 15);
		_camTransform.localPosition = new Vector3(0,0,_currentZ);
	}

	/// <summary>
	/// Casts from the screen centre along the camera's forward. _lookPosition is fixed 200 units
	/// ahead. _lookHitPosition is the first hit, or _lookPosition when nothing is hit. The laser
	/// dot is shown, oriented along the surface normal, only when aiming with the gun.
	/// </summary>
	void	handleCameraDirection()
	{
		Vector3 _screenCenter = _mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f,0f));
		Ray ray = new Ray(_screenCenter,  _camTransform.forward);
		_states._lookPosition = ray.GetPoint(200);

		RaycastHit _hit;
		if(Physics.Raycast(ray.origin, ray.direction, out _hit, Mathf.Infinity, _layerMask, QueryTriggerInteraction.Ignore))
		{
			_states._lookHitPosition = _hit.point;	
			if(_states._aimingWithGun)
			{		
				_gunLaserHitPoint.SetActive(true);
				_gunLaserHitPoint.transform.position = _hit.point;
				_gunLaserHitPoint.transform.rotation = Quaternion.FromToRotation( Vector3.forward, _hit.normal);
			}
			else
				_gunLaserHitPoint.SetActive(false);		
		}
		else
		{
			_gunLaserHitPoint.SetActive(false);
			_states._lookHitPosition = _states._lookPosition;
		}
		handleLaserCasting(_gunLaserRenderer.transform.position, _states._lookHitPosition);
	}

	void handleLaserCasting(Vector3 _origin, Vector3 _hitPosition)
	{

		if(_states._aimingWithGun)
		{
			// Point 1 is given in the renderer's local space. Point 0 is not touched here.
			_gunLaserRenderer.SetPosition(1 , _gunLaserRenderer.transform.InverseTransformPoint(_hitPosition));
		}
		else
		{
			_gunLaserRenderer.SetPosition(1, Vector3.zero);
		}
	}

	void	handleCameraPivotPositioning()
	{
		if(_states._crouching)
		{
			// Keeps the pivot's X and eases Y and Z toward the crouch limits at 1.5 times
			// deltaTime.
			_camPivot.localPosition = Vector3.Lerp(_camPivot.localPosition, new Vector3(_camPivot.transform.localPosition.x,_fovValuesHandler[1]._yLimits,_fovValuesHandler[1]._zlimits), Time.deltaTime * 1.5f);
		}
		else
		{
			_camPivot.localPosition = Vector3.Lerp(_camPivot.localPosition, new Vector3(_camPivot.transform.localPosition.x,_fovValuesHandler[0]._yLimits,_fovValuesHandler[0]._zlimits), Time.deltaTime * 1.5f);
		}
	}

	void		OnTriggerEnter(Collider _other)
	{
		// A capsule hit counts as a strike while a non-Idle state plays on animator layer 3 or
		// layer 2. Layer 3 is checked first, so it wins when both layers are busy.
		if(_other is CapsuleCollider)
		{
			if(!_localAnimator.GetCurrentAnimatorStateInfo(3).IsName("Idle"))
			{
				setEnemyReference(_other);
				_enemyReference.hitEnemy(3);
			}
			else if(!_localAnimator.GetCurrentAnimatorStateInfo(2).IsName("Idle"))
			{
				setEnemyReference(_other);
				_enemyReference.hitEnemy(2);
			}
		}
	}
	void		OnTriggerStay(Collider _other)
	{
		if(_other.gameObject.tag=="Enemy")
		{
			// With a threshold of 0.8, the player must be within about 37 degrees of the enemy's
			// facing direction, that is, behind it.
			bool _takeDown = PlayerGeneralFunctions.canTakeDownEnemy(_playerLineCastPoint.transform.position,transform.position,_other.gameObject.transform.forward,_other.gameObject.transform.position,_layerMask,"Enemy",0.8f);
			setEnemyReference(_other);
			// Also requires that the enemy does not see the player and is not dead.
			_states._canTakeDown = _takeDown && !_enemyReference._playerInSight && !_enemyReference._enemyDeath;
		}
	}
	void		OnTriggerExit(Collider _other)
	{
		if(_other.gameObject.tag=="Enemy")
		{
			// Only a non-capsule trigger belonging to the tracked enemy clears the reference, so
			// leaving a capsule does not end the take-down chance.
			if(!(_other is CapsuleCollider))
			{
				if(_enemyReference != null)
				{
					if(_enemyReference.gameObject == _other.gameObject)
					{
						_states._canTakeDown = false;
						_enemyReference = null;
					}					
				}
			}

		}
	}

	void		setEnemyReference(Collider _other)
	{
		// Keeps the current reference for the same object. Otherwise it fetches the Enemy
		// component of the new collider.
		_enemyReference = (_enemyReference == null) ? _other.GetComponent<Enemy>(): _enemyReference.gameObject != _other.gameObject ?_other.GetComponent<Enemy>() : _enemyReference;	
	}

	void	takingDownPositioning()
	{
		// _takeDownCoordiantes is local to the enemy. The player takes that world point and the
		// enemy's rotation.
		transform.position = _enemyReference.transform.TransformPoint(_enemyReference._takeDownCoordiantes);
		transform.rotation = _enemyReference.transform.rotation;
	}

	#endregion
}
