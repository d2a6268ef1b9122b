/*
 * Runs a cannon sunk into a planet that takes GravBody contents and launches them. Its state
 * cycles IsIn, GoOut, IsOut, GoIn. Once a body has been inside for more than 40 physics steps, it
 * switches the camera and controls to aiming and rises to height. While out, the barrel turns
 * toward targetAngle within plus or minus angleRange. Fire sets a flag that the next FixedUpdate
 * consumes to launch the contents. When it empties, it waits 0.5 s, turns the barrel back to 0 and
 * sinks to local y 0. Controls and other objects feed it through AddContent, RemoveContent, Fire
 * and the target-angle setters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cannon : MonoBehaviour {

    private Transform planet;

    private CannonState state = CannonState.IsIn;

    private float height = 3.8f;

    private float goInSpeed = 1;
    private float goOutSpeed = 1;
    private float rotationSpeed = 45;

    private Transform anchor, basis, barrel;

    private bool fire = false;

    private LinkedList<GravBody> content = new LinkedList<GravBody>();
    private float goInTimer = 0;
    private float angleRange = 80;
    private float targetAngle = 0;
    public float rawLaunchVelocity = 25;

    private int contentFrames = 0;

    private ParticleSystem particles;

    void Start() {
        if(Debug.isDebugBuild) {
            // Debug builds rise five times faster, and GetGoOutTime reflects this: 3.8 s becomes
            // 0.76 s.
            goOutSpeed *= 5;
        }
        basis = transform.Find("Basis");
        barrel = basis.transform.Find("Barrel");
        anchor = transform.parent;
        // This relies on the hierarchy planet, then anchor, then cannon.
        planet = anchor.parent; // planet

        // initialize anchor rotation
        Vector3 uv = (anchor.position - planet.position).normalized;
        float angle = Mathf.Atan2(uv.y, uv.x);
        float degrees = angle * Mathf.Rad2Deg;
        // Subtracting 90 makes the anchor's local up point away from the planet centre. An anchor
        // directly right of the planet gives angle 0, so z is -90 and local up faces +x.
        anchor.eulerAngles = new Vector3(0, 0, degrees - 90);

        // initialize anchor position
        float r = planet.GetComponent<CircleCollider2D>().radius * planet.transform.localScale.x - 3.2f;
        // The anchor sits 3.2 units inside the scaled collider surface. With radius 5 and scale 2,
        // r is 6.8.
        anchor.transform.position = planet.transform.position + new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);

        particles = barrel.Find("Particles").GetComponent<ParticleSystem>();
    }

    void Update() {
        if (state == CannonState.GoOut) {
            Vector3 pos = transform.localPosition;
            // Height is capped exactly. The switch to IsOut happens on the first frame that finds
            // y already at height.
            if (pos.y < height) {
                pos.y += Time.deltaTime * goOutSpeed;
                if (pos.y > height) {
                    pos.y = height;
                }
                transform.localPosition = pos;

            } else {
                SetState(CannonState.IsOut);
            }
        } else if (state == CannonState.GoIn) {
            // The 0.5 s delay is set in GoIn before any rotation or sinking starts.
            if (goInTimer > 0) {
                goInTimer -= Time.deltaTime;
                return;
            }
            // rotate jawns counterclockwise away from possible cannon capture before going in (normally not possible because the ball is captured immediately after turning around, the instant you hit it)
            float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(0, barrel.transform.localEulerAngles.z));
            Vector3 localPos = transform.localPosition;
            // The barrel first returns to within 0.1 degrees of 0, and only then does the cannon
            // sink, so the two motions never overlap.
            if (deltaAngle > 0.1f) {
                Vector3 localEulerAngles = barrel.transform.localEulerAngles;
                localEulerAngles.z = Mathf.MoveTowardsAngle(localEulerAngles.z, 0, Time.deltaTime * rotationSpeed);
                barrel.transform.localEulerAngles = localEulerAngles;
            } else if (localPos.y > 0) {
                localPos.y -= Time.deltaTime * goInSpeed;
                if (localPos.y < 0) {
                    localPos.y = 0;
                }
                transform.localPosition = localPos;
            } else {
                SetState(CannonState.IsIn);
            }
        } 
        // This is a separate if, so the frame that sets IsOut also runs the aiming branch.
        if (state == CannonState.IsOut) {
            if (content.Count > 0) {
                Vector3 localEulerAngles = barrel.transform.localEulerAngles;
                localEulerAngles.z = Mathf.MoveTowardsAngle(localEulerAngles.z, targetAngle, Time.deltaTime * rotationSpeed);

                // DeltaAngle maps the angle into -180..180 for the range check. A target of 100 is
                // stopped at 80, and targetAngle is overwritten so the barrel stops pushing past
                // the limit.
                float deltaAngle = Mathf.DeltaAngle(0, localEulerAngles.z);
                if (deltaAngle < -angleRange) {
                    localEulerAngles.z = targetAngle = -angleRange;

                    targetAngle = -angleRange;
                } else if (deltaAngle > angleRange) {
                    localEulerAngles.z = targetAngle = angleRange;
                }

                // The transform is written only when the rotation actually changed.
                if (barrel.transform.localEulerAngles.z != localEulerAngles.z) {
                    barrel.transform.localEulerAngles = localEulerAngles;
                }
            } else {
                // An empty cannon that is out retracts by itself.
                GoIn();
            }
        }
    }

    void FixedUpdate() {
        if (state == CannonState.IsIn) {
            if (content.Count > 0) {
                contentFrames++;
                // The counter is reset only in AddContent when the first body enters, and it
                // counts FixedUpdate steps, not rendered frames.
                if (contentFrames > 40) { // wait 40 frames. Yeah
                    CameraManager.Instance.CannonAimingCamera(this, content.First.Value);
                    Controls.Instance.EnterCannonAiming(content.First.Value, this);
                    GoOut();
                }
            }
        } else if (state == CannonState.IsOut && fire) {
            // I. calculate launch vector

            float launchAngle = (barrel.transform.eulerAngles.z + 90) * Mathf.Deg2Rad;
            // Adding 90 makes a barrel rotation of 0 fire along its local up: z = 0 gives 90
            // degrees, which is the direction (0, 1).
            Vector3 moveDir = new Vector3(Mathf.Cos(launchAngle), Mathf.Sin(launchAngle));

            // find out the angle you're launching by looking through all golfballs inside (I only expect 0 or 1 ball(s) to be inside)
            // I could also average the angles weighted by ball size or whatever and launch all balls at that angle
            foreach (GravBody body in content) {
                // Unfreezing the body and switching to continuous detection and interpolation
                // prepares it for a fast free flight.
                body.rigidBody.constraints = RigidbodyConstraints2D.None;
                body.rigidBody.position = CalcLaunchPosition(body);
                body.rigidBody.velocity = moveDir * CalcLaunchVelocity(body);
                body.rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
                body.rigidBody.interpolation = RigidbodyInterpolation2D.Interpolate;

            }
            // Clearing the flag makes each Fire call launch at most once.
            fire = false;

            if (Debug.isDebugBuild) {
                GravBody body = content.First.Value;
                // The longer line duration keeps the debug trajectory visible for 20, after which
                // it goes back to 0.015.
                TrajectoryProjector.Instance.debugLineDuration = 20;
                TrajectoryProjector.Instance.Project(content.First.Value,
                    barrel.transform.eulerAngles.z + 90, CalcLaunchVelocity(body), CalcLaunchPosition(body));
                TrajectoryProjector.Instance.debugLineDuration = 0.015f;
            }

            // II. change camera, control and user interface back to normal
            if (Controls.Instance.state == ControlsState.Cannon && Controls.Instance.cannonAiming.cannon == this) {
                Controls.Instance.EnterBallAiming(null);
                CameraManager.Instance.CannonFollowCamera(this, content.First.Value);
                TrajectoryProjector.Instance.HideProjection();
            }
        }
    }

    private float CalcLaunchVelocity(GravBody body) {
        // Heavier bodies launch slower: mass 1 gives 25 / 1.0 = 25, and mass 3 gives 25 / 1.1,
        // about 22.73.
        return rawLaunchVelocity / (0.95f + body.mass * 0.05f);  
    }

    private Vector3 CalcLaunchPosition(GravBody body) {
        // A single body starts 1.5 units ahead of the barrel pivot along the launch direction.
        // With several, all start at the pivot.
        if (content.Count == 1) {
            float launchAngle = (barrel.transform.eulerAngles.z + 90) * Mathf.Deg2Rad;
            Vector3 moveDir = new Vector3(Mathf.Cos(launchAngle), Mathf.Sin(launchAngle));
            return barrel.position + moveDir * 1.5f;
        }
        return barrel.transform.position;
    }

    // called by TrajectoryProjectorScript when calculating trajectory and by Hud
    public float GetAimingAngle() {
        // This uses the same +90 convention as the launch, so the HUD and the projection agree
        // with the actual shot.
        return barrel.transform.eulerAngles.z + 90;
    }

    public Vector3 GetPivotPosition() {
        return barrel.transform.position;
    }

    public Vector3 GetAnchorPosition() {
        return anchor.transform.position;
    }

    // called by Controls
    public void Fire() {
        fire = true;
    }

    public void GoOut() {
        SetState(CannonState.GoOut);
    }

    public void GoIn() {
        if (state != CannonState.GoIn) {
            SetState(CannonState.GoIn);
            // The guard keeps repeated calls from restarting the 0.5 s wait, for example when
            // Update calls this every frame while the cannon is out and empty.
            goInTimer = 0.5f;
            targetAngle = 0;
        }
    }

    public void AddContent(GravBody body) {
        content.AddLast(body);
        // Only the transition from empty to one body restarts the 40-step wait.
        if (content.Count == 1) {
            contentFrames = 0;
        }
    }

    public void RemoveContent(GravBody body) {
        // Remove returns false for a body that is not in the list, which is logged instead of
        // changing any state.
        if (content.Remove(body)) {
            if (content.Count == 0) {
                GoIn();
                // Emptying a cannon that is being aimed also drops the player back to ball aiming
                // and hides the projection.
                if (Controls.Instance.state == ControlsState.Cannon && Controls.Instance.cannonAiming.cannon == this) {
                    Controls.Instance.EnterBallAiming(null);
                    TrajectoryProjector.Instance.HideProjection();
                }
            }
        } else Debug.Log("Cannon.RemoveContent - body was not in content list: " + body.name);
    }

    private void SetState(CannonState state) {
        this.state = state;
    }

    public float GetGoOutTime() {
        // At height 3.8 and speed 1 this gives 3.8 s, and the aiming camera times its transition
        // from this value.
        return height / goOutSpeed;
    }

    public float GetComeOutHeight() {
        return height;
    }

    public float GetComeOutHeightScaled() {
        // Scaling by the anchor's lossy x scale turns the local rise height into world units.
        return height * anchor.lossyScale.x;
    }

    public bool isOut() {
        return state == CannonState.IsOut;
    }

    // return the normalized vector from the anchor position to the planet center
    public Vector3 DownVector() {
        return (planet.position - anchor.position).normalized;
    }

    public void SetTargetAngle(float deg) {
        // Subtracting the anchor's world z rotation turns a world aiming angle into one measured
        // against the anchor, which Update then moves the barrel toward.
        targetAngle = deg - anchor.transform.eulerAngles.z;
    }

    public void Project() {
        // The projection uses the first body in the contents.
        GravBody body = content.First.Value;
        TrajectoryProjector.Instance.Project(body,
            barrel.transform.eulerAngles.z + 90, CalcLaunchVelocity(body), CalcLaunchPosition(body));
    }

    public float GetLocalTargetAngle() {
        return barrel.transform.localEulerAngles.z;
    }

    public void SetLocalTargetAngle(float angle) {
        // The angle is stored as given, and Update clamps it to plus or minus angleRange.
        targetAngle = angle;
    }
}
