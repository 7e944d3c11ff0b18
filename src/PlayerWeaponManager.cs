/*
 * Equips the player's starting weapon. Start caches the sibling StateManager and applies the
 * Inspector choice through stateSetup, which sets the three equipped flags and shows the matching
 * arsenal object. The static _instance exposes this component to other code.
 */
using UnityEngine;

public class PlayerWeaponManager : MonoBehaviour
{
    #region variables

    //references
    public WeaponType _playerWeaponType;

    /// <summary>
    /// stateSetup uses index 0 as the bat object and index 1 as the gun object.
    /// </summary>
    [SerializeField]
    GameObject[] _playerArsnel;


    InputHandler _localInputHandler;
    StateManager _localStateManager;

    //singaltons
    public static PlayerWeaponManager _instance;


    #endregion


    #region unity_callbacks


    // Use this for initialization
    void Start()
    {

        setClassInstance();
        _localInputHandler = GetComponent<InputHandler>();
        _localStateManager = GetComponent<StateManager>();

        stateSetup(_playerWeaponType);
    }





    #endregion

    #region weapon state setup

    public void stateSetup(WeaponType _localType)
    {
        if (_localType == WeaponType.Fist)
        {
            _localStateManager._fistEquipped = true;
            _localStateManager._gunEquipped = false;
            _localStateManager._batEquipped = false;

            //deactiave all weapons
            foreach (GameObject _individualObject in _playerArsnel)
            {
                _individualObject.SetActive(false);
            }
        }
        else if (_localType == WeaponType.Bat)
        {
            _localStateManager._fistEquipped = false;
            _localStateManager._gunEquipped = false;
            _localStateManager._batEquipped = true;

            // Only the chosen weapon is activated here; other arsenal objects keep their current
            // state.
            _playerArsnel[0].SetActive(true);
        }
        else
        {
            // Gun, the only type that is neither Fist nor Bat, lands here.
            _localStateManager._fistEquipped = false;
            _localStateManager._gunEquipped = true;
            _localStateManager._batEquipped = false;

            _playerArsnel[1].SetActive(true);
        }
    }


    #endregion

    #region accessors

    //setclass instance
    void setClassInstance()
    {
        _instance = this;
    }
    #endregion


    public enum WeaponType
    {
        Bat, Gun, Fist
    }


}
