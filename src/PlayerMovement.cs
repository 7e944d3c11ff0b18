/*
 * Each physics step, unless the player is fighting or in a take-down, pushes the rigidbody along
 * the camera's flattened forward and right, scaled by the StateManager axes. It turns toward the
 * look position while aiming, and toward the move direction otherwise. The collider gets a
 * frictionless material while moving or airborne, so it slides freely, and full friction when
 * standing still. Drag is 4 on the ground and 0 in the air.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour 
{
	public float _runSpeed = 3f;
	public float _walkSpeed = 1.5f;
	public float _crouchingSpeed = 1f;
	public float _aimSpeed = 1f;
	public float _speedMultiplier = 10f;
	public float _rotateSpeed = 2f;
	public float _turnSpeed = 5f;

	InputHandler _ih;
	StateManager _states;
	Rigidbody _rigidbody;

	Vector3 _lookPosition;
	Vector3 _storeDirection;
	float _horizontal;
	float _vertical;
	Vector3 _lookDirection;

	PhysicMaterial _zFriction;
	PhysicMaterial _mFriction;
	Collider _col;
	CharacterAudioManager _localAudioManager;

	// Use this for initialization
	void Start () 
	{
		_ih = GetComponent<InputHandler>();
		_states = GetComponent<StateManager>();
		_rigidbody = GetComponent<Rigidbody>();
		_localAudioManager = GetComponent<CharacterAudioManager>();
		
		_col = GetComponent<Collider>();
		
		_zFriction = new PhysicMaterial();
		_zFriction.staticFriction = 0;
		_zFriction.dynamicFriction = 0;
		
		_mFriction = new PhysicMaterial();
		_mFriction.staticFriction = 1;
		_mFriction.dynamicFriction = 1;
	}

	void FixedUpdate()
	{
		if(_states._fighting || _states._takingDown)
			return;

		_lookPosition = _states._lookPosition;
		_lookDirection = _lookPosition - transform.position;
		_horizontal = _states._horizontal;
		_vertical = _states._vertical;

		bool _onGround = _states._onGround;

		//if just moving, apply z - friction
	
		if(_horizontal != 0 || _vertical != 0 || !_onGround)
		{
			_col.material = _zFriction;
		}
		else
		{
			_col.material = _mFriction;
		}

		//Camera Stuff
		Vector3 v = _ih._camTransform.forward * _vertical;
		Vector3 h = _ih._camTransform.right * _horizontal;

		// Flattening shortens the vectors when the camera pitches, but handleMovement normalizes
		// their sum.
		v.y = 0;
		h.y = 0;

		handleMovement(h,v, _onGround);
		handleRotation(h,v, _onGround);

		if(_onGround){
			_rigidbody.drag = 4;
		}
		else
		{
			_rigidbody.drag = 0;
		}

	}

	void	handleMovement(Vector3 h, Vector3 v, bool _onGround)
	{
		if( _onGround)
		{
			Vector3 moveDir = Vector3.zero;

			if( (h+v ).sqrMagnitude > 0)
			{
				// Normalizing makes any nonzero input push with full force. For example, a
				// diagonal of length 1.41 becomes length 1.
				moveDir = (h + v) / (h + v).magnitude;
			}

			// The force is speed times the multiplier, so running defaults to 30. Nothing is added
			// while airborne.
			_rigidbody.AddForce(moveDir * speed());
			if(Vector3.SqrMagnitude(h + v ) > 0)
			{
				_localAudioManager.footStepsSoundManager();
			}
		}

	}

	void handleRotation(Vector3 h, Vector3 v, bool _onGround)
	{
		if(_states._aiming)
		{
			_lookDirection.y = 0;
			Quaternion _targetRotation = Quaternion.LookRotation(_lookDirection);
			// Aiming faces the look point on the horizontal plane, regardless of movement.
			transform.rotation = Quaternion.Slerp(_rigidbody.rotation,_targetRotation,Time.deltaTime * _rotateSpeed);
		}
		else
		{		
			_storeDirection = transform.position + h + v;
			Vector3 _targetDir = _storeDirection - transform.position;
			_targetDir.y = 0;

			if(_horizontal != 0 || _vertical != 0)
			{
				float _angleDiffrenceDir = Vector3.Angle(transform.forward,_targetDir);

				if(_angleDiffrenceDir != 0)
				{
					float _angleDif = Quaternion.Angle(transform.rotation,Quaternion.LookRotation(_targetDir));
					if(_angleDif != 0)
					{
						// Turns only while there is input and the facing differs from the move
						// direction.
						_rigidbody.rotation = Quaternion.Slerp(_rigidbody.rotation, Quaternion.LookRotation(_targetDir), Time.deltaTime * _turnSpeed);
					}
				}
			}
		}

	}

	/// <summary>
	/// The first matching state wins: aiming, then crouching, then walking or reloading, then
	/// running.
	/// </summary>
	float	speed()
	{
		float _speed = 0;
		if(_states._aiming)
			_speed = _aimSpeed;
		else if(_states._crouching){
			_speed = _crouchingSpeed;
		}
		else if(_states._walk || _states._reloading){
			_speed = _walkSpeed;
		}
		else
		{
			_speed = _runSpeed;
		}

		_speed *= _speedMultiplier;
		return _speed;
	}
}
