/*
 * Plays its clip once through the shared character audio source each time the animator enters this
 * state.
 */
using UnityEngine;

public class AnimatorStateSoundManager : StateMachineBehaviour {

    [SerializeField]
    private AudioClip _localAudioClip;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CharacterAudioManager._playAnimatorAudioSourceInstance.PlayOneShot(_localAudioClip);
    }
}
