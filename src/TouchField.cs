/*
 * Turns a held touch on an NGUI field into a static look vector. Pressing captures the current
 * touch, each frame its movement delta is normalized and scaled by _touchSenstivity, and release
 * zeroes the vector.
 */
using UnityEngine;

public class TouchField : MonoBehaviour
{
    #region variables

    [SerializeField]
    float _touchSenstivity;

    bool _touchStatus;

    UICamera.MouseOrTouch _touchInstance;

    public static Vector2 _touchOutputVector;
    #endregion


    #region game_loop_methods


    private void Update()
    {
        if (_touchInstance != null)
        {
            // A delta of (3, 4) becomes (0.6, 0.8) times the sensitivity, so the speed of the
            // movement is dropped and only its direction is kept.
            _touchOutputVector = _touchInstance.delta.normalized * _touchSenstivity;
        }
    }

    #endregion

    #region on_field_press

    public void OnPressField()
    {
        _touchInstance = UICamera.currentTouch;
    }

    #endregion


    #region on_touch_release

    public void OnTouchRelease()
    {
        _touchInstance = null;
        _touchStatus = true;
        _touchOutputVector = Vector2.zero;
    }

    #endregion



}
