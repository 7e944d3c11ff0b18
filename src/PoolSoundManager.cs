using UnityEngine;

public class PoolSoundManager : MonoBehaviour
{
    #region variables

    [SerializeField]
    AudioClip[] _localAudioClips;

    AudioSource _localAudioSource;
    #endregion


    #region unity_methods

    private void OnEnable()
    {
        //check if its null if its null cache the referece
        if (_localAudioSource == null)
        {
            _localAudioSource = GetComponent<AudioSource>();
        }

        //play some random sound effect
        _localAudioSource.PlayOneShot(_localAudioClips[Random.Range(0, _localAudioClips.Length)]);
    }

    #endregion




}
