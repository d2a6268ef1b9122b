/*
 * Puts a control overlay on a cannon's pivot and turns the cannon while a turn button is held. The
 * turn speed ramps up, and firing fades the overlay out.
 */
using UnityEngine;

public class CannonAiming : MonoBehaviour
{
	[HideInInspector]
	public Cannon cannon;

	[HideInInspector]
	public GravBody body;

	int turnLeft = 0;
	int turnRight = 0;

	float aimingSpeed = 0;

	public CannonAimingElements elements;

	void Update ()
	{
		UpdatePosition();

		// Holding both buttons cancels out, giving no turn.
		int dir = turnLeft - turnRight;
		if (dir == 0)
		{
			return;
		}

		if (dir == -1)
		{
			// The speed grows from its current value, so turning accelerates. For example, from 0
			// with a deltaTime of 0.02 it reaches 0.02 and then keeps rising toward ±1, which
			// means at most 20 angle units per second.
			aimingSpeed = Mathf.Clamp(aimingSpeed - (1 - aimingSpeed) * Time.deltaTime, -1, 0);
		}
		else if (dir == 1)
		{
			aimingSpeed = Mathf.Clamp(aimingSpeed + (1 + aimingSpeed) * Time.deltaTime, 0, 1);
		}

		float currentAngle = cannon.GetLocalTargetAngle();
		cannon.SetLocalTargetAngle(currentAngle + aimingSpeed * Time.deltaTime * 20);
	}

	public void OnBecomeActive ()
	{
		turnLeft = turnRight = 0;
		elements.FadeIn();
	}

	void UpdatePosition ()
	{
		if (cannon == null)
		{
			return;
		}

		Vector3 cannonPosition = cannon.GetPivotPosition();
		cannonPosition.z = -30;
		transform.position = cannonPosition;
		transform.eulerAngles = new Vector3(0, 0, cannon.GetAimingAngle() + 90);
		// The overlay scales with the camera size, so it is 1 at size 8 and 2 at size 16.
		transform.localScale = new Vector3(1, 1, 1) * Camera.main.orthographicSize / 8;
	}
	
	public void OnTurnLeft (bool up)
	{
		if (!isActiveAndEnabled)
		{
			return;
		}

		turnLeft = up ? 0 : 1;
		// Each press or release resets the speed, so the ramp starts again.
		aimingSpeed = 0;
	} 
	public void OnTurnRight (bool up)
	{
		if (!isActiveAndEnabled)
		{
			return;
		}

		turnRight = up ? 0 : 1;
		aimingSpeed = 0;
	}

	public void OnFire ()
	{
		if (!isActiveAndEnabled)
		{
			return;
		}

		cannon.Fire();
		elements.FadeOut();
	}

}
