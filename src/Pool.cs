using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// this class acts as a object pooling manager that handles instantiation
/// and reinitializing or disabling and enabling the objects
/// </summary>

public class Pool : MonoBehaviour
{
    #region variables
    private class PoolingStructure
    {
        public GameObject _objectReference;
        public bool _availabilityStatus;
    }

    //references
    [SerializeField]
    GameObject _prefabReference;

    [SerializeField]
    int _instancesToCreate;

    [SerializeField]
    float _reEnablingTime;

    private List<PoolingStructure> _pools = new List<PoolingStructure>();

    private Queue<int> _prefabHistory = new Queue<int>();


    #endregion


    #region unity_methods

    private void OnEnable()
    {
        createInstances();
    }


    #endregion

    #region private_methods

    private void createInstances()
    {
        for (int i = 0; i < _instancesToCreate; i++)
        {
            PoolingStructure localPrefab = new PoolingStructure();
            localPrefab._objectReference = Instantiate(_prefabReference,
                Vector3.zero, Quaternion.identity);

            //attach this as parent
            localPrefab._objectReference.transform.parent = transform;

            localPrefab._availabilityStatus = true;

            _pools.Add(localPrefab);
        }
    }

    #endregion


    #region pool handling methods

    public void firePoolObject(Vector3 _awakeningPosition, Vector3 _targetPosition)
    {
        //get the object index from the pool
        int _localIndex = getAvailableObjectIndex();

        if (_localIndex >= 0)
        {
            //set availability status to false
            _pools[_localIndex]._availabilityStatus = false;

            //set new cordinates
            _pools[_localIndex]._objectReference.transform.position = _awakeningPosition;

            //look at the provided _targetPosition
            _pools[_localIndex]._objectReference.transform.LookAt(_targetPosition);

            //enable the object's sate
            _pools[_localIndex]._objectReference.SetActive(true);

            //add index to the history queue
            _prefabHistory.Enqueue(_localIndex);

            //start invokation for deactivating the object
            Invoke("reEnableObject", _reEnablingTime);
        }

    }

	//this method is extremly similar to the above method
	public void firePoolEffect(Vector3 _awakeningPosition, Vector3 _normalCoords)
    {
        //get the object index from the pool
        int _localIndex = getAvailableObjectIndex();

        if (_localIndex >= 0)
        {
            //set availability status to false
            _pools[_localIndex]._availabilityStatus = false;

            //set new cordinates
            _pools[_localIndex]._objectReference.transform.position = _awakeningPosition;

            //orient the object along the provided _normalCoords
            _pools[_localIndex]._objectReference.transform.rotation =
                Quaternion.FromToRotation(transform.forward, _normalCoords);

            //enable the object's sate
            _pools[_localIndex]._objectReference.SetActive(true);

            //add index to the history queue
            _prefabHistory.Enqueue(_localIndex);

            //start invokation for deactivating the object
            Invoke("reEnableObject", _reEnablingTime);
        }

    }

    int getAvailableObjectIndex()
    {
        int _index = 0;

        foreach (PoolingStructure _individualPool in _pools)
        {
            //if object is available return
            //the current position of the object
            if (_individualPool._availabilityStatus)
            {
                return _index;
            }

            _index++;
        }

        return -1;
    }

    void reEnableObject()
    {
        int _localIndex = _prefabHistory.Dequeue();

        //get local intex from the history
        PoolingStructure _lastObject = _pools[_localIndex];

        //disable the game object
        _lastObject._objectReference.gameObject.SetActive(false);

        //reset transform values
        _lastObject._objectReference.transform.position = Vector3.zero;
        _lastObject._objectReference.transform.rotation = Quaternion.identity;


        //set availability status to true
        _lastObject._availabilityStatus = true;

    }



    #endregion

}
