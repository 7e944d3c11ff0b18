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
        _poolReferences = new Pool[System.Enum.GetNames(typeof(PoolType)).Length];

        _poolReferences[(int)PoolType.Bullets] = _bulletsPool;
        _poolReferences[(int)PoolType.MetalImpact] = _metalImpactPool;
        _poolReferences[(int)PoolType.WoodImpact] = _woodImpactPool;
    }

    #endregion

}
