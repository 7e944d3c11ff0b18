using UnityEngine;


///this class holds the pooling instances for the entire game it also
///contains all caching references it also acts as a singalton instance
///for accessing or getting refrences
/// 
public class PoolInstanceManager : MonoBehaviour
{
    #region variables

    [SerializeField]
    Pool _bulletsPool, _metalImpactPool, _woodImpactPool;


    public static Pool[] _poolReferences;
    public enum PoolType
    {
        Bullets, MetalImpact, WoodImpact, BodyImpact
    }
    #endregion


    #region unity_methods

    private void OnEnable()
    {
        //initlaize the array reference
        int _localLenght = System.Enum.GetNames(typeof(PoolType)).Length;

        _poolReferences = new Pool[_localLenght];

        _poolReferences[0] = _bulletsPool;
        _poolReferences[1] = _metalImpactPool;
        _poolReferences[2] = _woodImpactPool;
    }

    #endregion

}
