using UnityEngine;


/// <summary>
/// state manager class is responsible for caching out boolean
/// field and making them available through out the game object instance
/// it also takes care of the state activation for particular states
/// </summary>

public class StateManager : MonoBehaviour
{

    #region variables

    //characgter state booleans
    public bool _aiming, _canRun, _crouching, _walk,
        _shoot, _fighting, _reloading, _onGround,
        _aimingWithGun, _gunEquipped, _batEquipped, _fistEquipped,
        _canTakeDown, _takingDown;

    public float _horizontal, _vertical;

    public Vector3 _lookPosition, _lookHitPosition;

    public LayerMask _layerMask;

    //singalton instance
    public static StateManager _instance = null;

    [HideInInspector]
    public CharacterAudioManager _audioManager;

    [HideInInspector]
    public HandleShooting _handleShooting;

    [HideInInspector]
    public HandleAnimations _handleAnim;
    #endregion

    #region game_loop_methods

    // Use this for initialization
    void Start()
    {
        //set class instance
        setClassInstance();

        //cache out references
        _audioManager = GetComponent<CharacterAudioManager>();
        _handleShooting = GetComponent<HandleShooting>();
        _handleAnim = GetComponent<HandleAnimations>();

        //initialize state with true
        _onGround = true;
    }


	#endregion

    #region on_ground_check

    bool OnGround()
    {
        bool _status = false;

		if (Physics.Raycast(transform.position + new Vector3(0,0.05f,0), -Vector3.up, 0.5f, _layerMask))
        {
            _status = true;
        }
        return _status;
    }

    #endregion


    #region accessors

    //setclass instance
    void setClassInstance()
    {
        _instance = this;
    }
    #endregion

}
