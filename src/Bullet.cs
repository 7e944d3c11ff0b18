using UnityEngine;

/// <summary>
/// Pooled bullet that moves itself and linecasts from its previous position each step, so fast
/// shots can't skip past thin colliders.
/// </summary>
public class Bullet : MonoBehaviour
{

    [SerializeField]
    private float _bulletSpeed;

    private Vector3 _velocityVector;//the vector of movement 
    private Vector3 _lastPosition;//The last position of the bullet
    private Vector3 _currentPosition;//the current position of the bullet
    private RaycastHit _hit;//raycast hit information
    private LineRenderer _lineRenderer;
    //when the bullet appear
    void OnEnable()
    {
        // Speed and start point are reset each time the bullet is taken from the pool.
        _velocityVector = transform.forward * _bulletSpeed;
        _lastPosition = transform.position;
        checkAndSetLineRenderer();
    }

    void FixedUpdate()
    {
        //update the position
        transform.position += _velocityVector * Time.deltaTime;

        //save the current position
        _currentPosition = transform.position;

        //check if something has been hit
        if (Physics.Linecast(_lastPosition, _currentPosition, out _hit))
        {
            // Metal uses the metal impact pool, and wood and ground both use the wood impact pool.
            // Any hit, tagged or not, disables the bullet.
            if(_hit.collider.gameObject.tag == "Metal")
            {
                PoolInstanceManager._poolReferences[(int)PoolInstanceManager.PoolType.MetalImpact].firePoolEffect(_hit.point, _hit.normal);
            }
            else if(_hit.collider.gameObject.tag == "Wood")
            {
                PoolInstanceManager._poolReferences[(int)PoolInstanceManager.PoolType.WoodImpact].firePoolEffect(_hit.point, _hit.normal);
            }
            else if(_hit.collider.gameObject.tag == "Ground")
            {
                PoolInstanceManager._poolReferences[(int)PoolInstanceManager.PoolType.WoodImpact].firePoolEffect(_hit.point, _hit.normal);
            }
            gameObject.SetActive(false);
        }

        //set the last position
        _lastPosition = _currentPosition;
        // The trail grows to 0.8 after the first step. Enable and disable shrink it to 0.1 so a
        // reused bullet doesn't start with a long streak.
        _lineRenderer.SetPosition(1, new Vector3(0f, 0f, -0.8f));
    }

    private void checkAndSetLineRenderer()
    {
        if(_lineRenderer == null)
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }
        _lineRenderer.SetPosition(1, new Vector3(0f, 0f, -0.1f));
    }

    void OnDisable()
    {
        _lineRenderer.SetPosition(1, new Vector3(0f, 0f, -0.1f));
    }
}
