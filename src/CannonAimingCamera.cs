/*
 * Frames a cannon while the player aims it. SetCannon computes a target pose outward from the
 * planet with CalculateTargets, captures the current pose and starts a transition. Update blends
 * from the start to the target pose, then hands control to cannon aiming. While the cannon is out,
 * it re-projects the trajectory when the aim changes and orbits the camera around the barrel
 * pivot. A horizontal drag rotates the camera and a vertical drag changes its distance within
 * minZoom..maxZoom, then the inherited velocitySystem carries the motion on after release.
 * OnFingerScrollEnd commits the resulting pose as the new target.
 */
using UnityEngine;

public class CannonAimingCamera : GameCamera {

    private Cannon cannon;
    private GravBody body;
       
    private float scrollZoomSpeed = 45f;
    private float scrollAngleSpeed = 64;

    private float minZoom = 4.0f;
    private float maxZoom = 72f;

    private bool initializing = false;
    private float initializingTimer = 0;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private float startSize;

    private Vector3 targetPosition;
    private Quaternion targetRotation;
    private float targetSize;
    private float lastProjectionAngle;

    void Start() {

    }

    void Update() {
        if (initializing) {
            // The timer gains 1.25 / goOutTime per second, so the transition takes goOutTime /
            // 1.25, for example 3.8 s becomes 3.04 s.
            initializingTimer += Time.deltaTime / cannon.GetGoOutTime() * 1.25f;
            // The finishing frame snaps to the target and enters cannon aiming. The lerps below
            // then run with t = 1 and give the same pose.
            if (initializingTimer >= 1) {
                initializingTimer = 1;
                initializing = false;
                transform.position = targetPosition;
                transform.rotation = targetRotation;
                Camera.main.orthographicSize = targetSize;
                Controls.Instance.EnterCannonAiming(body, cannon);
            }
            transform.position = Vector3.Lerp(startPosition, targetPosition, initializingTimer);
            transform.rotation = Quaternion.Lerp(startRotation, targetRotation, initializingTimer);
            Camera.main.orthographicSize = Mathf.Lerp(startSize, targetSize, initializingTimer);

            CalcProjectionBulletSize();
            TrajectoryProjector.Instance.UpdateProjectionArrowsSize();

        } else if (cannon.isOut()) {
            // the cannon has come out of the grid

            float angle = cannon.GetAimingAngle();

            // The sentinel set in SetCannon makes this check pass on the first frame out. The
            // DeltaAngle check then skips angles that differ only by a full turn, such as 90 and
            // 450.
            if (angle != lastProjectionAngle) {
                float delta = Mathf.Abs(Mathf.DeltaAngle(angle, lastProjectionAngle));
                if (delta > 0.0001f) { // if the angle changed
                    cannon.Project();
                }
                lastProjectionAngle = cannon.GetAimingAngle();
            }

            // scroll logic
            if (scrolling) {
                // The drag is measured from where the scroll started and divided by the screen
                // height, so a full-height drag is 1.
                Vector3 delta = scrollingStartMousePosition - Input.mousePosition;
                delta /= Screen.height; // normalization

                Vector3 pivot = cannon.GetPivotPosition();
                pivot.z = transform.position.z;

                // The angle and distance start from the target pose fixed at scroll start, not
                // from the current frame, so the drag maps absolutely. Half the width of a 16:9
                // screen is about 0.889, which turns the camera by about 56.9 degrees.
                float newAngle = targetRotation.eulerAngles.z - delta.x * scrollAngleSpeed + 90;
                float newAngleRad = Mathf.Deg2Rad * newAngle;
                // A vertical drag of 0.1 screen heights adds 4.5 units of distance before clamping
                // to 4..72.
                float newHorDistance = Vector3.Distance(pivot, targetPosition) + delta.y * scrollZoomSpeed;
                newHorDistance = Mathf.Clamp(newHorDistance, minZoom, maxZoom);
                transform.position = pivot + new Vector3(Mathf.Cos(newAngleRad), Mathf.Sin(newAngleRad)) * newHorDistance;
                transform.eulerAngles = new Vector3(0, 0, newAngle - 90);

                // this ensures we have a nice size when scrolling away / zooming in crazy
                float v = (transform.position - pivot).magnitude + 10;
                Camera.main.orthographicSize = v;
                targetSize = v;
                CalcProjectionBulletSize();
                TrajectoryProjector.Instance.UpdateProjectionArrowsSize();

                velocitySystem.Frame(delta.x, delta.y);

            } else if (velocitySystem.hasVelocity) {
                Vector3 pivot = cannon.GetPivotPosition();
                pivot.z = transform.position.z;

                // Momentum, unlike dragging, builds on the current transform each frame, so it
                // accumulates.
                float newAngle = transform.eulerAngles.z + 90 - velocitySystem.xVelocity * Time.deltaTime * scrollAngleSpeed;
                float newAngleRad = Mathf.Deg2Rad * newAngle;
                float newHorDistance = Vector3.Distance(pivot, transform.position) + velocitySystem.yVelocity * scrollZoomSpeed * Time.deltaTime;
                newHorDistance = Mathf.Clamp(newHorDistance, minZoom, maxZoom);

                // first make them equal. Otherwise the position doesnt get modified since we are lerping from and towards the same thing.
                Vector3 pos = (pivot + new Vector3(Mathf.Cos(newAngleRad), Mathf.Sin(newAngleRad)) * newHorDistance);
                transform.position = pos;
                targetPosition = pos;
                transform.eulerAngles = new Vector3(0, 0, newAngle - 90);
                targetRotation = Quaternion.Euler(transform.eulerAngles);

                // this ensures we have a nice size when scrolling away / zooming in crazy
                float v = (transform.position - pivot).magnitude + 10;
                Camera.main.orthographicSize = v;
                targetSize = v;
                CalcProjectionBulletSize();
                TrajectoryProjector.Instance.UpdateProjectionArrowsSize();

                velocitySystem.UpdateVelocity();
            }
        }
    }

    void OnEnable() {
        velocitySystem.Reset();
    }

    public void CalculateTargets() {
        // The target size is 2.5 times defaultSize: a defaultSize of 14 gives 35.
        targetSize = defaultSize * 2.5f;

        // calc rotation
        float cameraAspect = Camera.main.aspect;
        float angle = cannon.GetAimingAngle();
        float angleRad = angle * Mathf.Deg2Rad;
        Vector3 down = cannon.DownVector();
        // Adding 90 to the direction of the down vector sets the rotation so screen up points away
        // from the planet. Down (0, -1) gives -90 + 90 = 0.
        Vector3 e = new Vector3(0, 0, Mathf.Atan2(down.y, down.x) * Mathf.Rad2Deg + 90);
        targetRotation = Quaternion.Euler(e);

        // calc position
        Vector3 p = cannon.GetPivotPosition() - cannon.DownVector() * cannon.GetComeOutHeightScaled(); // pivot + planet.up orangy thingy
        p.z = transform.position.z;
        // Moves a further targetSize - 10 away from the planet centre, so with size 35 that is 25
        // units.
        targetPosition = p - cannon.DownVector() * (targetSize - 10f); // close this distance
        targetPosition.z = transform.position.z;
    }

    public void SetCannon(Cannon cannon, GravBody body) {
        this.cannon = cannon;
        this.body = body;
        initializing = true;
        initializingTimer = 0;
        // The targets are computed first, and the current camera pose becomes the start of the
        // blend.
        CalculateTargets();
        startPosition = transform.position;
        startRotation = transform.rotation;
        startSize = Camera.main.orthographicSize;

        CalcProjectionBulletSize();
        TrajectoryProjector.Instance.SetFirstBulletBehind(true);

        // 1337 serves only to differ from the first real aiming angle so that a projection is
        // drawn.
        lastProjectionAngle = 1337.0f;
    }

    // called the moment transitioning from cannon to aiming phase, and when dragging when fingers are pressed, during scroll views (in the loop), and when moving away / zooming in dumb high
    public void CalcProjectionBulletSize() {
        // The bullet scale is 3.5 * (0.2 + size / 25) clamped to 3.5..8, so size 35 gives 5.6. The
        // integer division 768 / 36 gives 21 bullets.
        float s = 3.5f * (0.2f + Camera.main.orthographicSize/25);
        if (s < 3.5f) { s = 3.5f; }
        if (s > 8f) { s = 8f; }
        int space = 36;
        TrajectoryProjector.Instance.bulletScale = s;
        TrajectoryProjector.Instance.bulletSpacing = space;
        TrajectoryProjector.Instance.numBullets = 768 / space;
    }

    public Cannon GetCannon() {
        return cannon;
    }

    public override void OnFingerScrollEnd() {
        base.OnFingerScrollEnd();
        // Committing the scrolled pose as the target makes the next drag start from where this one
        // ended.
        targetRotation = Quaternion.Euler(transform.eulerAngles);
        targetPosition = transform.position;
        cannon.Project();
        velocitySystem.Finish();
    }
}
