/*
 * Runs a third-person camera rig. The root follows a target and turns on yaw, while its first
 * child is a pivot that tilts. Each LateUpdate reads look input from the touch field or the mouse
 * axes, smooths it, and applies it only at normal time scale. Then the root eases its position
 * toward the target. A static accessor returns the last instance to wake.
 */
using UnityEngine;

public class Camera_Follow : MonoBehaviour
{
    private const float _lookDistance = 100f;
   [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _moveSpeed;
    [SerializeField]
    private float _turnSpeed;
    [SerializeField]
    private float _turnSmoothing;
    [SerializeField]
    private float _tiltMax;
    [SerializeField]
    private float _tiltMin;
    [SerializeField]
    private InputHandler.InputMode _inputMode;
    [SerializeField]
    private bool _inverted;

    [HideInInspector]
    public Transform _camTransform;
    [HideInInspector]
    public Transform _pivot;

    private float lookAngle;
    private float _tiltAngle;
    private float _offsetX;
    private float _offsetY;
    private float _smoothX;
    private float _smoothY;
    private float _smoothXvelocity;
    private float _smoothYvelocity;
    private static Camera_Follow _localInstance ;
    /// <summary>
    /// Expects a Camera somewhere below this object, with the pivot as the first child.
    /// </summary>
    void Awake()
    {
        _camTransform = GetComponentInChildren<Camera>().transform;
        _pivot = transform.GetChild(0);
        _localInstance = this;
    }

    void LateUpdate()
    {
        // Rotation is applied before the follow step, so the follow uses the freshly turned rig.
        handleRotation();
        smoothFollow();
    }

    private void smoothFollow()
    {
        // Each frame closes a fraction of the gap equal to deltaTime times speed. For example, a
        // speed of 5 at 0.02 s moves 10% of the remaining distance, and a product above 1 snaps
        // straight to the target.
        transform.position = Vector3.Lerp(transform.position, _target.position, Time.deltaTime * _moveSpeed);
    }

    private void handleRotation()
    {
        handleOffsets();
        Vector2 _mouseInput = _inputMode == InputHandler.InputMode.Mobile ? TouchField._touchOutputVector
            : new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        float _inputX = _mouseInput.x + _offsetX;
        float _inputY = _mouseInput.y + _offsetY;
        // A smoothing time of zero or less passes raw input straight through.
        if (_turnSmoothing>0)
        {
            _smoothX = Mathf.SmoothDamp(_smoothX, _inputX, ref _smoothXvelocity, _turnSmoothing);
            _smoothY = Mathf.SmoothDamp(_smoothY, _inputY, ref _smoothYvelocity, _turnSmoothing);
        }
        else
        {
            _smoothX = _inputX;
            _smoothY = _inputY;
        }
        // While paused or slowed, rotation is skipped but the smoothing values keep updating.
        if (Time.timeScale == 1f)
        {
            lookAngle += _smoothX * _turnSpeed;
            transform.rotation = Quaternion.Euler(0, lookAngle, 0);
            _tiltAngle -= _smoothY * _turnSpeed;
            // The lower bound is the negated _tiltMin, so both fields are entered as positive
            // angles: a min of 35 and a max of 75 keep the tilt within -35 to 75 degrees.
            _tiltAngle = Mathf.Clamp(_tiltAngle, -_tiltMin, _tiltMax);
            _pivot.localRotation = Quaternion.Euler((_inverted ? -1f : 1f) * _tiltAngle, 0, 0);
        }
    }

    private void handleOffsets()
    {
        // Each offset decays toward zero by one unit per second.
        if(_offsetX != 0f)
        {
            _offsetX = Mathf.MoveTowards(_offsetX, 0f, Time.deltaTime);
        }
        if(_offsetY != 0f)
        {
            _offsetY = Mathf.MoveTowards(_offsetY, 0f, Time.deltaTime);
        }
    }

    public static Camera_Follow getInstance()
    {
        return _localInstance;
    }
}
