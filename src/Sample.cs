/*
 * Clears the animator's hit trigger whenever the attached state is entered.
 */
using UnityEngine;

public class Sample : StateMachineBehaviour {
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.ResetTrigger(AnimatorHashes._hit);
	}
}
