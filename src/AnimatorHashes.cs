/*
 * Converts the animator parameter names into integer hashes once, at Start, and stores them in
 * static fields. Any script can then set parameters by hash instead of by string.
 */
using UnityEngine;

public class AnimatorHashes : MonoBehaviour
{
	/// <summary>
	/// These statics are shared by every instance and read zero until some instance's Start has
	/// run, so a parameter set by hash before then targets hash zero.
	/// </summary>
	public  static int _aim,_forward,_sideways,_reloading,_reload,_leftHandIkWeightHandle, _shoot,_batCombo,_punchCombo,_crouching,_leftHandIKWeight,_rightHandIKWeight,_takeDown,_hit, _speed;
	
	// Use this for initialization
	void Start () 
	{
		_aim =	Animator.StringToHash("Aim");
		_forward =	Animator.StringToHash("Forward");
		_sideways =	Animator.StringToHash("Sideways");
		_reloading = Animator.StringToHash("Reloading");
		_reload = Animator.StringToHash("Reload");
		_leftHandIkWeightHandle = Animator.StringToHash("LeftHandIKWeightOverride");
		_shoot =	Animator.StringToHash("Shoot");
		_batCombo = Animator.StringToHash("Bat Combo");
		_punchCombo = Animator.StringToHash("Punch Combo");
		_crouching = Animator.StringToHash("Crouching");
		_leftHandIKWeight = Animator.StringToHash("IKWeightLeftHand");
		_rightHandIKWeight = Animator.StringToHash("IKWeightRightHand");
		_takeDown = Animator.StringToHash("TakeDown");
		_hit = Animator.StringToHash("Hit");
		_speed = Animator.StringToHash("Speed");
	}
}
