/*
 * Moves a child stick by the current UICamera touch's drag delta times _senstivity and clamps it
 * to a circle. Every frame it publishes the stick position divided by the circle's radius as the
 * static _joyStickOutput, which InputHandler reads in mobile mode. stickReleased recentres the
 * stick, which drives the output back to zero.
 */
using UnityEngine;

public class Joystick : MonoBehaviour 
{
	[SerializeField]float _stickClampingPosition;
	[SerializeField]float _senstivity;
	float _clampingDistance;
	Transform _stick;
	UICamera.MouseOrTouch _touch;
	public static Vector2 _joyStickOutput;
	bool _touchStatus;
	
	void	Start()
	{
		_touchStatus =  false;
		_touch = null;
		_joyStickOutput = Vector2.zero;
		_stick = transform.GetChild(0).transform;
		// The radius is the diagonal of a square with side _stickClampingPosition. For example, 50
		// gives about 70.7.
		_clampingDistance = Vector3.Distance(Vector3.zero, new Vector3(_stickClampingPosition,_stickClampingPosition,0f));

	}
	
	
	void	Update()
	{
		if(_touch != null)
		{
			// Skips the first frame after a press, so that frame's delta is not applied.
			if(!_touchStatus)
			{
				_touchStatus = true;
				return;
			}
			_stick.transform.localPosition += new Vector3(_touch.delta.x*_senstivity,_touch.delta.y*_senstivity,0);
			clampStickAndOutput();
		}
		joyStickOutput();
	}
	
	void	clampStickAndOutput()
	{
		_stick.transform.localPosition = Vector3.ClampMagnitude(_stick.transform.localPosition,_clampingDistance);
	}


	Vector2 normalizeOutPut(float _x, float _y)
	{
		// The components lie in the range -1 to 1. At full diagonal deflection, each one is about
		// 0.707.
		return new Vector2(_x / _clampingDistance, _y / _clampingDistance);
	}

	void	joyStickOutput()
	{
		_joyStickOutput = normalizeOutPut(_stick.localPosition.x, _stick.localPosition.y);
	}
	
	public void stickPressed()
	{
		_touch = UICamera.currentTouch;
	}
	public void stickReleased()
	{
		_touch = null;
		_stick.transform.localPosition = Vector3.zero;
		_touchStatus = false;
	}
}
