using UnityEngine;

public class ReloadingStatus : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts 
    // and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //set reloading status true
        animator.SetBool(AnimatorHashes._reloading, true);
    }

    //when exiting the reloasing status
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //set its status to false
        animator.SetBool(AnimatorHashes._reloading, false);
    }
}
