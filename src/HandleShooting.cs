using UnityEngine;

public class HandleShooting : MonoBehaviour {

	private StateManager _states;

	// weapon Animator
	public Animator _weaponAnimator;

	// Firerate to have a delay on shooting
	public float _fireRate;

	//Bullet spawn point object
	public Transform _bulletSpawnPoint;

	//Muzzle flash particle
	public ParticleSystem _muzzleParticle;

	//This is local property on gameplay there is no dynamic multiply downloading to this will not be used
	public GameObject _casingPrefab;
	[SerializeField]
	bool _autoShoot; // Player preference of shooting via auto mode or manually
	bool _shoot;//this boolean value defined if player had pressed the shoot key.
	bool _dontShoot;
	bool _emptyGun;// Will fire a empty bullet sound on empty gun
	private float _timer; // time variable 
	
	public int _currentBullts = 30;//current bullets in the magzine so far
	public int _magzineSize = 30;//size of the magzine

	[SerializeField]
	Animator _pistolAnimator; // Pistol clip animator to play pistol clip animations

	Pool _bulletsPool; //This is the only source of bullets getting fired in the game 
	void Start () {
		_states = GetComponent<StateManager>();
		_currentBullts = _magzineSize;
		_bulletsPool = PoolInstanceManager._poolReferences [(int)PoolInstanceManager.PoolType.Bullets];
	}

	bool _shot;
	void FixedUpdate () {
		if (!_states._gunEquipped) {
			return;
		}
		_shoot = _states._shoot;

		if (_shoot) {
			if (_timer <= 0f) {
				_weaponAnimator.SetBool (AnimatorHashes._shoot, false);
				if (_currentBullts > 0) {
					_emptyGun = false;
					_states._audioManager.playGunSound();
					_muzzleParticle.Play (true);
					_pistolAnimator.SetTrigger (AnimatorHashes._shoot);
					shoot ();
					_shot = true;
					_currentBullts --;
				} else if(_emptyGun){
					_states._handleAnim.startReload ();
					_currentBullts = _magzineSize;
				}else{
					_states._audioManager.playEffect(CharacterAudioManager.Effects.Empty_Gun);
					_emptyGun = true;
				}
				_timer = _fireRate;
			} else {
				if(_shot){
					_weaponAnimator.SetBool (AnimatorHashes._shoot, true);
					_shot = false;
				}else{
					_weaponAnimator.SetBool(AnimatorHashes._shoot , false);
				}
				_timer -= Time.deltaTime;
			}
		} else {
			_timer = -1;
			_weaponAnimator.SetBool(AnimatorHashes._shoot , false);
		}
	}

	void shoot(){
		_bulletsPool.firePoolObject(_bulletSpawnPoint.position , _states._lookHitPosition);
	}
}
