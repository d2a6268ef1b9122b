/*
 * Follows a launched body after a cannon shot and hands back to the follow camera when the flight
 * ends. SetCannon resets the speed ramp and the low-velocity count and turns on the ball's
 * particle trail. Update chases the body's position plus a velocity lead capped at 1.5 units, and
 * while the view is larger than 15 it shrinks it by 9% per second. FixedUpdate switches to the
 * follow camera once the body is on the ground or has stayed nearly still for more than 30 physics
 * steps.
 */
using UnityEngine;

public class CannonFollowCamera : GameCamera {

    private Cannon cannon;
    private GravBody body;

    private bool initializing = false;
    private float initializingTimer = 0;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private float startSize;

    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private float targetSize;

    // camera following logic
    private float startTime = 0;
    private bool smoothing = false;
    private float smoothingDistance;

    int lowVelocityCount = 0;

    void Start() {

    }

    void Update() {
        float t = startTime;
        if (t > 1) {
            t = 1;
        }
        // The ramp t grows 0.35 per second and is capped at 1, reached after about 2.86 s.
        startTime += Time.deltaTime * 0.35f;
        Vector3 pos = body.transform.position;
        pos.z = transform.position.z;
        Vector3 velocityComponent = new Vector3(body.rigidBody.velocity.x, body.rigidBody.velocity.y);
        if (velocityComponent.magnitude > 1.5f) {
            velocityComponent = velocityComponent.normalized * 1.5f;
        }
        pos += velocityComponent;
        float distance = Vector3.Distance(transform.position, pos);
        // The chase speed grows with the square of the distance: 4 units away at t = 0.5 gives 8
        // units per second, capped at 32.
        float f = distance * distance * t;
        if (f > 32) {
            f = 32;
        }
        transform.position = Vector3.MoveTowards(transform.position, pos, Time.deltaTime * f);

        if (Camera.main.orthographicSize > 15) {
            Camera.main.orthographicSize -= Time.deltaTime * Camera.main.orthographicSize * 0.09f;
        }
    }

    void FixedUpdate() {
        if (body.rigidBody.velocity.magnitude < 0.1f) {
            lowVelocityCount++;
        } else {
            lowVelocityCount = 0;
        }

        if (body.onGround || lowVelocityCount > 30) {
            // The follow camera keeps its previous target, and DisableAll turns this component
            // off, so the handover happens once.
            CameraManager.Instance.FollowCamera();

            GolfBall ball = body.GetComponent<GolfBall>();
            if (ball) {
                ball.SetParticleTrailEnabled(false);
            }
        }
    }

    public void SetCannon(Cannon cannon, GravBody body) {
        this.cannon = cannon;
        this.body = body;
        startTime = 0;
        lowVelocityCount = 0;

        GolfBall ball = body.GetComponent<GolfBall>();
        if (ball) {
            ball.SetParticleTrailEnabled(true);
        }
    }
}
