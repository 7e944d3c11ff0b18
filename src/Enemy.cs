/*
 * Drives a guard that either patrols between points or returns to a home spot. It detects the
 * player through a view cone with a line of sight, contact, player noise, or an alert from fellow
 * guards, then chases along navmesh path corners and attacks in melee. Each FixedUpdate builds a
 * combined detection flag, refreshes the path to the player on a timer, runs sight and movement,
 * and raises the global alarm. Movement is done by hand on the transform and only advances while
 * the guard roughly faces the next corner. Death, by health or by takedown, deactivates the guard
 * after a delay and reports the kill.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    [Header("General Enemy Settings")]
    [SerializeField]
	private EnemyType _enemyType;
    [SerializeField]
    private EnemyMovement _enemyMovementType;
    [SerializeField]
    private EnemyAttackType _enemyAttackType;
    [SerializeField]
	private Enemy[] _fellowsToAlert;
    [SerializeField]
    private bool _doorKeys;
    [SerializeField]
    private bool _canbeAlertedByOthers;
    [SerializeField]
	private bool _canAlertFellows;
    [SerializeField]
    private bool _sendDeathMessage = true;
    /// <summary>
    /// Set on the first alertFellows call, so fellows are alerted at most once.
    /// </summary>
    private bool _alertFellowStatus;
	/// <summary>
	/// Set by another guard's alert. It keeps the sight check running and counts as detection on
	/// its own.
	/// </summary>
	private bool _localAlertStatus;
    [Header("Enemy Takedown Transforms References")]
    public Transform _enemyTakeDownLeftHand;
	public Transform _enemyTakeDownRightHand;
	public Vector3 _takeDownCoordiantes;
    [SerializeField]
    [Header("Enemy Props")]
	private GameObject _danda;
    [Header("Enemy Custom Navmesh Settings")]
    [SerializeField]
    private Vector3 _enemyInitialPositionCoordinates = Vector3.zero;
    [SerializeField]
    private Vector3 _enemyInitialRotationCoordinates = Vector3.zero;
    [Header("Enemy Health")]
    public float _enemyHealth;
    [SerializeField]
    private float _punchDemage;
	[SerializeField]
    private float _batDemage;
	public bool _enemyDeath ;
    [SerializeField]
    private float _navMeshWalkingSpeed;
    [SerializeField]
    private float _navMeshRunningSpeed;
    [SerializeField]
    private float _animationWalkingSpeed;
    [SerializeField]
    private float _animationRunningSpeed;
    /// <summary>
    /// Threshold on the dot product of the facing and the direction to the corner. For example, 0.9
    /// lets the guard step only within about 26 degrees of facing it.
    /// </summary>
    [SerializeField]
    private float _minfaceValueforMovement;
    [SerializeField]
    private float _normalRotationSpeed;
    [SerializeField]
    private float _enemyInSightRotationSpeed;
    [SerializeField]
    private float _enemyDestinationStopDistance;
    [SerializeField]
    private float _enemyPatrollingPointWait;
    [SerializeField]
    private bool _loopPatrol;
    [SerializeField]
    private Transform[] _patrollingPoints;
    /// <summary>
    /// Counts up in fixed steps while the guard waits before leaving a point or heading home.
    /// </summary>
    private float _currentPatrollingPointWaitOffset;
    /// <summary>
    /// Stays -1 unless Init finds at least two patrol points; while it is -1, getPatrolPath never
    /// builds a path.
    /// </summary>
    private int _currentPatrolPointIndex = -1;
    /// <summary>
    /// Starts at 1 because corner 0 of a computed path is the guard's own start position.
    /// </summary>
    private int _currentDestinationPathIndex = 1;
    [Header("Enemy Sight Settings")]
    [SerializeField]
	private LayerMask _enemySightMask;
	[SerializeField]
    private float _repathingIntensityOffset;
    /// <summary>
    /// Full cone width, split evenly to each side: 110 allows 55 degrees left or right.
    /// </summary>
    [SerializeField]
    private float _enemySightAngle = 110f;
    [SerializeField]
    private SphereCollider _enemyFOVTrigger;
    [SerializeField]
    private GameObject _fovZone;
	public bool _playerInSight;
	public bool _enemyCollided ;
	public bool _playerInDomain;
	public bool _isplayinFOV;
	public  bool _isCastHitting;
    /// <summary>
    /// Counts down every fixed step; a fresh path to the player is taken when it reaches zero.
    /// </summary>
    private float _currentrepathingOffet;
    [Header("Enemy Fight Settings")]
    [SerializeField]
    private float _enemyAttackIntensity;
    [SerializeField]
    private float _enemyPunchDemage;
    [SerializeField]
    private float _fightingDistance;
    /// <summary>
    /// Attack cooldown in seconds, refilled from _enemyAttackIntensity after each attack.
    /// </summary>
    private float _currentAttackIntensity;
    [Header("Enemy Effects")]
    [SerializeField]
    private ParticleSystem[] _enemyHitEffect;
    [Header("Enemy Audio Configs")]
    [SerializeField]
    private AudioClip _playerSightedAudioClip;
    [SerializeField]
	private AudioClip[] _enemyTakeHitClips;
	[SerializeField]
	private AudioClip[] _enemyPunchSounds;
    [SerializeField]
	private AudioSource _enemyTakeHitAudioSouce;
    [SerializeField]
    private AudioSource _generalEnemyAudioSource;
    public static bool _enemyAlertStatus = false;
    private Animator _localAnimator;
    private NavMeshPath _localNavMeshPath;
	private bool _genratePathStatus;
	private Vector3[] _waypointsPositions;
    private Transform _playerTransform;
    [HideInInspector]
    public bool _sightAlertAlarmStatus;
    [HideInInspector]
    public CapsuleCollider _localCapsuleCollider;
    [HideInInspector]
    public SphereCollider _localSphereCollider;
    private int _localMaxHitCount;
	private int _currentHit = 0;
	private Rigidbody _localRigidbody;

    void Start()
    {
        Init();
    }

    void FixedUpdate()
    {
        if (_enemyDeath)
        {
            return;
        }
        // canSeePlayer reads _isplayinFOV as enemySight left it on the previous step, so the
        // line-of-sight part lags by one step. A walking-sound value above 0.3 counts as detection
        // on its own.
        _isCastHitting = canSeePlayer() || _enemyCollided || InputHandler._scriptReference._walkingSound > 0.3f || _localAlertStatus;
        // Repathing runs before CustomUpdate, so a chase uses corners refreshed in the same step.
        handlePathtoPlayer();
        CustomUpdate();
        alarmHandler();
    }

    private void alarmHandler()
    {
        // A guard with the player in sight raises the prison alarm, once while it is off. The
        // default argument keeps a guard's alarm from losing the level.
        if (_playerInSight && !Gamemanager._alarmStatus)
        {
            Gamemanager._gameManagerInstance.setAlarm();
        }
    }

    private void CustomUpdate()
    {
        enemySight();
        patrolling();
    }

    private void Init()
    {
        // The prop is shown only for the Danda attack type.
        _danda.SetActive(_enemyAttackType == EnemyAttackType.Danda);
        _localAnimator = GetComponent<Animator>();
        _localNavMeshPath = new NavMeshPath();
        _localRigidbody = GetComponent<Rigidbody>();
        _localCapsuleCollider = GetComponent<CapsuleCollider>();
        _localSphereCollider = GetComponent<SphereCollider>();
        // Requires the game manager's player transform to be set before this Start runs; distance,
        // sight and chase all read it.
        _playerTransform = Gamemanager._playerTransform;
        handleEnemyMotionMechanics();
    }

    private void handleEnemyMotionMechanics()
    {
        if(_enemyMovementType == EnemyMovement.Idle)
        {
            _enemyInitialPositionCoordinates = transform.position;
            _enemyInitialRotationCoordinates = transform.eulerAngles;
            return;
        }
        // A patrolling guard with fewer than two points logs an error and keeps index -1, so it
        // never sets out on a route.
        if (_patrollingPoints.Length < 2)
        {
            Debug.LogError("Patrolling points should be minimum of 2.");
        }
        else
        {
            _currentPatrolPointIndex = 0;
        }
    }

    private void patrolling()
	{
        patrol();
    }

    private void patrol()
    {
        // The player being in sight overrides both movement modes and switches to the chase.
        if(_enemyMovementType == EnemyMovement.Patrolling && !_playerInSight)
        {
            getPatrolPath();
        }else if(_enemyMovementType == EnemyMovement.Idle && !_playerInSight)
        {
            getInitialPosition();
        }
        else
        {
            PathtoPlayer();
        }
    }
    private void PathtoPlayer()
    {
        // When the corners run out, the guard stops chasing until handlePathtoPlayer supplies a
        // new path.
        if(_waypointsPositions != null && _currentDestinationPathIndex < _waypointsPositions.Length)
        {
            smoothLookAt(_enemyInSightRotationSpeed);
            // The guard runs only while it is beyond fighting distance and animator layer 2 is in
            // its Idle state, so an attack playing on that layer holds it in place.
            if(distanceFromPlayer() > _fightingDistance && _localAnimator.GetCurrentAnimatorStateInfo(2).IsName("Idle"))
            {
                moveEnemy(_navMeshRunningSpeed, _animationRunningSpeed);
            }
            else
            {
                _localAnimator.SetFloat(AnimatorHashes._speed, 0);
                // An attack fires when the cooldown is below zero and the player still has health.
                // With an intensity of 1.5, the next attack can come no sooner than 1.5 s later.
                if (_currentAttackIntensity < 0 && PlayerHealthManager._instance._currentHealth > 0)
                {
                    _localAnimator.SetTrigger(_enemyAttackType == EnemyAttackType.Danda ? AnimatorHashes._batCombo : AnimatorHashes._punchCombo);
                    _currentAttackIntensity = _enemyAttackIntensity;
                }
            }
            // The cooldown also drains while running, so a guard that arrives with it spent
            // attacks on its first step in range.
            _currentAttackIntensity -= Time.fixedDeltaTime;
        }
    }

    private float distanceFromPlayer()
    {
        return Vector3.Distance(transform.position, _playerTransform.position);
    }

    private void getInitialPosition()
    {
        float _distanceOffset = Vector3.Distance(transform.position, _enemyInitialPositionCoordinates);
        // Already within stop distance of home: the guard stands still and no path is built.
        if (_distanceOffset <= _enemyDestinationStopDistance)
        {
            _localAnimator.SetFloat(AnimatorHashes._speed, 0f);
            return;
        }
        if (!_genratePathStatus)
        {
            // Waits before heading home. A wait of 2 at 0.02 s per step takes 100 steps, with the
            // animation held at zero speed.
            if (_currentPatrollingPointWaitOffset >= _enemyPatrollingPointWait)
            {
                findPathToDestination(_enemyInitialPositionCoordinates);
                _waypointsPositions = _localNavMeshPath.corners;
                _currentDestinationPathIndex = 1;
                _genratePathStatus = true;
                _currentPatrollingPointWaitOffset = 0f;
            }
            else
            {
                _currentPatrollingPointWaitOffset += Time.fixedDeltaTime;
                _localAnimator.SetFloat(AnimatorHashes._speed, 0f);
                return;
            }
        }
        waypointLocomotion();
    }

    private void getPatrolPath()
    {
        // The path is recalculated every step of the wait but adopted only once the wait ends. If
        // the calculation fails, the wait is skipped and locomotion continues on the previously
        // stored corners.
        if (!_genratePathStatus && _currentPatrolPointIndex >= 0 && findPathToDestination(_patrollingPoints[_currentPatrolPointIndex]))
        {
            if (_currentPatrollingPointWaitOffset >= _enemyPatrollingPointWait)
            {
                _genratePathStatus = true;
                _currentDestinationPathIndex = 1;
                _waypointsPositions = _localNavMeshPath.corners;
                _currentPatrollingPointWaitOffset = 0f;
            }
            else
            {
                _localAnimator.SetFloat(AnimatorHashes._speed, 0f);
                _currentPatrollingPointWaitOffset += Time.fixedDeltaTime;
                return;
            }
        }
        waypointLocomotion();
    }

    private void waypointLocomotion()
    {
        // A failed path leaves no corner to walk to: a new path is asked for instead.
        if (_waypointsPositions == null || _currentDestinationPathIndex >= _waypointsPositions.Length)
        {
            _genratePathStatus = false;
            return;
        }
        float _distanceOffset = Vector3.Distance(transform.position, _waypointsPositions[_currentDestinationPathIndex]);
        if (_distanceOffset <= _enemyDestinationStopDistance)
        {
            // Last corner reached: stop, request a new path, and move to the next patrol point.
            // After the final point, the index returns to 0 only when _loopPatrol is set;
            // otherwise it stays on the last point, so with 3 points, index 2 becomes 0.
            if (_currentDestinationPathIndex + 1 >= _waypointsPositions.Length)
            {
                _localAnimator.SetFloat(AnimatorHashes._speed, 0f);
                _genratePathStatus = false;
                if(_currentPatrolPointIndex + 1 >= _patrollingPoints.Length)
                {
                    if (_loopPatrol)
                    {
                        _currentPatrolPointIndex = 0 ;
                    }
                }
                else
                {
                    _currentPatrolPointIndex++; 
                }
            }
            else
            {
                // An intermediate corner was reached, so the guard aims at the next one.
                _currentDestinationPathIndex++;
            }
        }
        else
        {
            smoothLookAt(_normalRotationSpeed);
            moveEnemy(_navMeshWalkingSpeed, _animationWalkingSpeed);
        }
    }
    private void smoothLookAt(float _rotationSpeed)
    {
        // Slerps toward the current corner by deltaTime times speed, then zeroes pitch and roll so
        // the guard stays upright even when a corner is higher or lower.
        Quaternion _rotation = Quaternion.LookRotation(_waypointsPositions[_currentDestinationPathIndex] - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, _rotation, Time.deltaTime * _rotationSpeed);
        transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
    }
    private void moveEnemy(float _movementSpeed, float _animationSpeed )
    {
        Vector3 _direction = _waypointsPositions[_currentDestinationPathIndex] - transform.position;
        // When the facing is below the threshold, the guard only turns; the step and the animation
        // speed are left untouched.
        float _dot = Vector3.Dot(transform.forward, _direction.normalized);
        if (_dot >= _minfaceValueforMovement)
        {
            // The string sets the same Speed parameter that AnimatorHashes._speed addresses.
            _localAnimator.SetFloat("Speed", _animationSpeed);
            // Position is stepped on the transform along the facing, not along the path direction,
            // so small misalignments curve the walk.
            transform.position += transform.forward * (Time.deltaTime * _movementSpeed);
        }
    }
    private bool findPathToDestination(Transform _destination)
    {
        return NavMesh.CalculatePath(transform.position, _destination.position, NavMesh.AllAreas, _localNavMeshPath);
    }
    private bool findPathToDestination(Vector3 _destination)
    {
        return NavMesh.CalculatePath(transform.position, _destination, NavMesh.AllAreas, _localNavMeshPath);
    }

    private void handlePathtoPlayer()
    {
        // The timer drains even while the player is unseen, so a first sighting after a long gap
        // repaths at once.
        _currentrepathingOffet -= Time.fixedDeltaTime;
        if (!_playerInSight)
        {
            return;
        }
        if (_currentrepathingOffet <= 0)
        {
            findPathToDestination(_playerTransform);
            // Clearing the flag makes patrol or homing build a fresh path once sight is lost.
            _genratePathStatus = false;
            _waypointsPositions = _localNavMeshPath.corners;
            _currentDestinationPathIndex = 1;
            _currentrepathingOffet = _repathingIntensityOffset;
        }
    }

    private void enemySight()
    {
        // && binds before ||, so this runs while the player is in the domain and not yet sighted,
        // or at any time once alerted. Without an alert, a sighting holds until the player leaves
        // the domain.
        if (_playerInDomain && !_playerInSight || _localAlertStatus)
        {
			_isplayinFOV = isPlayerInSight() || _enemyCollided || InputHandler._scriptReference._walkingSound > 0.3f;
			// A sighting needs the combined detection flag from FixedUpdate together with an alert
			// or the cone, contact or noise test.
			_playerInSight = _isCastHitting && (_localAlertStatus || _isplayinFOV);
			// The sighted clip and the fellow alert fire once, until EnemyDomain clears the flag
			// on exit.
			if (_playerInSight && !_sightAlertAlarmStatus)
            {
                generalAudioSourcePlayer(_playerSightedAudioClip);
                alertFellows();
                _sightAlertAlarmStatus = true;
            }
        }
        else if(!_playerInDomain)
        {
            _playerInSight = false;
			_isplayinFOV = false;
        }
        
    }

    private bool isPlayerInSight()
    {
        Vector3 _subjectForward = transform.forward;
        Vector3 _subjectToTargetForward = _playerTransform.position - transform.position;
        // Acos of the dot product of unit vectors gives the angle between the facing and the
        // player in radians. With a 110 degree setting, an angle of 60 degrees fails and 50
        // degrees passes.
        float _objectAngle = enemyToPlayerAngle(_subjectForward, _subjectToTargetForward) * Mathf.Rad2Deg;
        return _objectAngle <= _enemySightAngle / 2;
    }

    private float enemyToPlayerAngle(Vector3 _subjectForward, Vector3 _subjectToTargetForward)
    {
        float _dot = Vector3.Dot(_subjectForward, _subjectToTargetForward.normalized);
        return Mathf.Acos(_dot);
    }

    private bool canSeePlayer()
    {
        if (!_isplayinFOV)
        {
            return false;
        }
        RaycastHit _localHit;
        // Both ends are raised half a unit. The line respects the sight mask and ignores triggers,
        // and only a first hit tagged Player counts.
        Vector3 _heightOffset = new Vector3(0, .5f, 0);
        if (Physics.Linecast(transform.position +_heightOffset, _playerTransform.position + _heightOffset, out _localHit, _enemySightMask, QueryTriggerInteraction.Ignore))
        {
            if (_localHit.collider.gameObject.tag == "Player")
            {
                return true;
            } 
        }
        return false;
    }

	public void alertFellows()
	{
        // The flag is set even when this guard may not alert others, so later calls never alert
        // anyone.
        if (!_alertFellowStatus && _canAlertFellows)
        {
            foreach (Enemy _localFellow in _fellowsToAlert)
            {
                _localFellow.alert();
            }
        }
        _alertFellowStatus = true;
    }
    public void alert()
    {
        // Guards with _canbeAlertedByOthers off ignore alert and resetAlert alike.
        if (!_localAlertStatus && _canbeAlertedByOthers)
        {
            _localAlertStatus = true;
        }
    }
    public void resetAlert()
    {
        if (_localAlertStatus && _canbeAlertedByOthers)
        {
            _localAlertStatus = false;
        }
    }

    /// <summary>
    /// A takedown skips health and death animation handling, plays the takedown trigger, shuts off
    /// collisions and sight, and schedules deactivation.
    /// </summary>
    public void takeEnemyDown()
    {
        _localRigidbody.isKinematic = true;
        _enemyDeath = true;
        _localCapsuleCollider.enabled = false;
        _localAnimator.SetTrigger(AnimatorHashes._takeDown);
        _localSphereCollider.enabled = false;
        _enemyFOVTrigger.enabled = false;
        _fovZone.SetActive(false);
        // Invoke finds the method by its name string, so renaming enemyDeathConditions silently
        // stops the deactivation.
        Invoke("enemyDeathConditions", 5);
    }

    void enemyDeathConditions()
    {
        gameObject.SetActive(false);
        if (_sendDeathMessage)
        {
            // Passes whether this guard carries door keys; turning off _sendDeathMessage
            // suppresses the report.
            EnemyManager._instance.OnEnemyKill(_doorKeys);
        }
    }

    public void hitEnemy(int _maxHit)
    {
        _localMaxHitCount = _maxHit;
        // The counter starts at 0 and passes while it is at most _maxHit, so a max of 3 lets four
        // hits land. Each later call clears the hit trigger and schedules a reset 0.2 s out.
        if (_currentHit <= _maxHit)
        {
			_localAnimator.SetTrigger(AnimatorHashes._hit);
			// Damage follows the player's current weapon: the bat value for Bat, otherwise the
			// punch value.
			enemyHealthDemage(PlayerWeaponManager._instance._playerWeaponType == PlayerWeaponManager.WeaponType.Bat ? _batDemage : _punchDemage);
            _currentHit++;
        }
        else
        {
			_localAnimator.ResetTrigger(AnimatorHashes._hit);
			Invoke("reset", .2f);
        }
    }
	public void enemyHealthDemage(float _demageAmmount)
	{
		_enemyHealth -=_demageAmmount;
		// The !_enemyDeath check makes the death sequence run once; health is then pinned at zero.
		if(_enemyHealth <=0 && !_enemyDeath)
		{
			_localAnimator.SetTrigger("Death");
			_localRigidbody.isKinematic = true;
			_enemyHealth = 0;
			_enemyDeath = true;
			_localCapsuleCollider.enabled = false;
			_localSphereCollider.enabled = false;
            _enemyFOVTrigger.enabled = false;
            _fovZone.SetActive(false);
			Invoke("enemyDeathConditions",5f);
		}
	}
    private void reset()
    {
        _currentHit = 0;
    }
	/// <summary>
	/// Only plays a random hit effect and a hit clip; it deals no damage.
	/// </summary>
	public void PunchDemage()
	{
		playTakeDemageAudioSouce();
	}

	private void playTakeDemageAudioSouce() 
    {
		// The integer Random.Range excludes its upper bound, so every index is valid, but both
		// arrays must be non-empty.
		_enemyHitEffect[Random.Range(0,_enemyHitEffect.Length)].Play(true);
		_enemyTakeHitAudioSouce.PlayOneShot(_enemyTakeHitClips[Random.Range(0,_enemyTakeHitClips.Length)]);
	}

    private void generalAudioSourcePlayer(AudioClip _localClip)
    {
        _generalEnemyAudioSource.PlayOneShot(_localClip);
    }

	/// <summary>
	/// Plays a punch clip every time, but damages the player only if they are within fighting
	/// distance at that moment.
	/// </summary>
	public void PlaySound(int _val)
	{
		_generalEnemyAudioSource.PlayOneShot(_enemyPunchSounds[Random.Range(0,_enemyPunchSounds.Length)]);
		if(distanceFromPlayer() <_fightingDistance)
		{
			PlayerHealthManager._instance.OnApplyDemage(_enemyPunchDemage);
		}
	}

    void OnCollisionEnter(Collision _other)
    {
        // Contact flags detection for 2 s. Contacts during that window are ignored, so the reset
        // timers do not stack.
        if(_other.gameObject.tag == "Player" && !_enemyCollided)
        {
            _enemyCollided = true;
            Invoke("resetCollidedStatus", 2f);
        }
    }
    private void resetCollidedStatus()
    {
        _enemyCollided = false;
    }

    public enum EnemyType
    {
        Fighting,
        Shooting
    }
    public enum EnemyMovement
    {
        Patrolling,
        Idle
    }
    public enum EnemyAttackType
    {
        Fist,
        Danda
    }
}
