/*
 * Keeps an aiming rig attached to the current golf ball. Spawn creates a ball from the prefab and
 * registers the rig as its event listener. When the ball comes to rest, OnSleepEnter freezes it,
 * moves the rig onto it and stores the angle pointing away from its planet. SetArrow then stores
 * launch values and projects a trajectory, and LaunchBall applies them. SetDisabled turns finger
 * aiming on or off, and the disabled flag also stops the rig from following the ball.
 */
using UnityEngine;

public class BallAiming : MonoBehaviour, IBallEventListener
{
	GameObject golfBallPrefab;
	GameObject projectBulletPrefab;

	GolfBall activeBall;

	bool disabled;

	float launchAngle;
	float launchMagnitude;

	FingerAiming fingerAiming;

	bool aiming = false;
	float angleAwayFromPlanet;


	/// <summary>
	/// OnWater respawns here. It starts as the rig's own position and is updated each time the ball
	/// comes to rest.
	/// </summary>
	Vector3 lastRestingPosition = Vector3.zero;
	void Start ()
	{
		lastRestingPosition = transform.position;
		// Needs a child named FingerAiming. If it is missing, Find returns null and GetComponent
		// throws.
		fingerAiming = transform.Find("FingerAiming").GetComponent<FingerAiming>();
		
		golfBallPrefab = Prefabs.Instance.GolfBall;

		Spawn();
	}
	
	void Update ()
	{
		// Debug key that respawns at the origin. It runs before the disabled check, so it also
		// works while the ball is flying.
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			transform.position = Vector3.zero;
			Spawn();
		}

		if (disabled)
		{
			return;
		}

		if (activeBall == null)
		{
			return;
		}

		// The rig follows the ball only while aiming is enabled. In flight it stays put until
		// OnSleepEnter moves it.
		transform.position = activeBall.transform.position;
	}

	public void FixedUpdate ()
	{
		if (disabled)
		{
			return;
		}

		if (activeBall == null)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			// The resting ball is frozen; waking it lets the push move it.
			activeBall.OnSleepExit();
			activeBall.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 200));
		}
	}

	public void SetArrow (float angle, float relativeMagnitude)
	{
		CameraManager.Instance.DisableCamera();
		aiming = true;
		
		fingerAiming.transform.eulerAngles = Vector3.zero;
		transform.eulerAngles = new Vector3(0, 0, angleAwayFromPlanet);

		if (relativeMagnitude > 0)
		{
			// Maps the drag fraction to a launch speed. For example, 0.5 gives 3.5 + 6.5 = 10 and
			// 1 gives 16.5.
			launchMagnitude = 3.5f + 13 * relativeMagnitude;
			launchAngle = angle;

			// The bullet scale is clamped to 1.2–1.5. A speed of 10 gives 2.2, which clamps to
			// 1.5, and any speed above 6.75 saturates.
			TrajectoryProjector.Instance.bulletScale = Mathf.Clamp(launchMagnitude / 4.5f, 1.2f, 1.5f);
			TrajectoryProjector.Instance.Project(activeBall.GetComponent<GravBody>(), launchAngle, launchMagnitude, 0.015f);
		}
		else
		{
			// A zero magnitude marks a cancelled aim, so LaunchBall re-enables the camera instead
			// of launching.
			launchMagnitude = 0;
			launchAngle = 0;

			TrajectoryProjector.Instance.HideProjection();
		}
	}

	public void LaunchBall ()
	{
		if (launchMagnitude > 0)
		{
			CameraManager.Instance.FollowCamera(activeBall.GetComponent<GravBody>());

			InitialVelocity initialVelocity = activeBall.GetComponent<InitialVelocity>();
			initialVelocity.ApplyVelocity(launchAngle, launchMagnitude);
		
			// Debug builds redraw the path with lines that last 15 seconds, then restore the short
			// duration.
			if (Debug.isDebugBuild)
			{
				TrajectoryProjector.Instance.debugLineDuration  = 15;
				TrajectoryProjector.Instance.Project(activeBall.GetComponent<GravBody>(), launchAngle, launchMagnitude, 0.015f);
				TrajectoryProjector.Instance.debugLineDuration = 0.015f;
			}
		
			TrajectoryProjector.Instance.HideProjection();

			// Aiming is disabled and the ball, frozen while resting, is woken so the applied
			// velocity can move it.
			SetDisabled(true);
			activeBall.OnSleepExit();
		}
		else
		{
			CameraManager.Instance.EnableCamera();
			aiming = false;
		}
	}
	
	void IBallEventListener.OnSleepEnter (GolfBall ball)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		SetDisabled(false);
		// Freezing keeps the resting ball in place while the player aims.
		ball.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
		aiming = false;

		transform.position = activeBall.transform.position;

		Vector3 planetPosition = activeBall.GetComponent<GravBody>().mvpForce.position;
		Vector3 from = (transform.position - planetPosition).normalized;

		// For example, a ball directly above the planet gives from = (0, 1), so the angle is 90. A
		// ball to its right gives 0.
		angleAwayFromPlanet = Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg;
		lastRestingPosition = transform.position;
	}

	void IBallEventListener.OnSleepExit (GolfBall ball)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		SetDisabled(true);
		ball.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
	}

	void IBallEventListener.OnScore (GolfBall ball)
	{
		transform.position = Vector3.zero;
		// A score respawns at the origin, while water uses the last resting position.
		Spawn();
	}

	void IBallEventListener.OnWater (GolfBall ball)
	{
		transform.position = lastRestingPosition;
		Spawn();
	}


	public void SetDisabled (bool d)
	{
		disabled = d;
		fingerAiming.gameObject.SetActive(!d);
	}

	public void Spawn ()
	{
		// The old ball is detached but not destroyed. Its listener is cleared, it is woken, it is
		// kept from sleeping and it is unfrozen.
		if (activeBall != null)
		{
			activeBall.SetBallEventListener(null);
			activeBall.OnSleepExit();
			activeBall.SetCanSleep(false);
			activeBall.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
		}

		GameObject ball = Object.Instantiate(golfBallPrefab);
		// The ball appears at the rig's position, so callers set that position before calling
		// Spawn.
		ball.transform.position = transform.position;
		activeBall = ball.GetComponent<GolfBall>();

		// Aiming stays off until the new ball first comes to rest.
		SetDisabled(true);

		activeBall.SetBallEventListener(this);

		aiming = false;
		CameraManager.Instance.FollowCamera(activeBall.GetComponent<GravBody>());
	}

	public void OnBecomeActive ()
	{
		TrajectoryProjector.Instance.numBullets = 5;
		TrajectoryProjector.Instance.bulletSpacing = 8;
		TrajectoryProjector.Instance.SetFirstBulletBehind(false);
	}
}
