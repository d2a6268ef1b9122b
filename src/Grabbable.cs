/*
 * Lets the player drag a physics body around a planet with the mouse. Awake creates a separate
 * GrabTrigger that turns mouse down and up into OnDragStart and OnDragEnd, and Start gives that
 * trigger an enlarged collider and sets the box size used for overlap tests. While the body is
 * grabbed, FixedUpdate moves the rigidbody toward the pointer, bobs it along the planet normal and
 * turns it toward an angle chosen by snapMode. A release succeeds only when a box cast finds no
 * other collider. Otherwise the body is moved outward until it is clear and is then released on
 * its own.
 */
using UnityEngine;
using System;

public class Grabbable: MonoBehaviour
{
    public enum GrabSnapMode { None, SnapTo90, Horizontal, HorizontalPlus90, Upright }
    /// <summary>
    /// Offsets added to the normal angle in SnapTo90 mode; the candidate nearest the current
    /// rotation wins.
    /// </summary>
    private static float[] snapTo90Angles = new float[] { 0, 90, 180, 270 };

    public GrabSnapMode snapMode = GrabSnapMode.SnapTo90;
    private GravBody gravBody;
    private bool grabbed;
    /// <summary>
    /// Bitmask of the layers that block a release, built in Start from the two grav-body layers and
    /// Default; the grab layers this body uses while held are not in it.
    /// </summary>
    private int mask;
    private Vector3 targetPosition;
    /// <summary>
    /// Follow speed, recomputed on every grabbed step from the distance to the target and then
    /// capped; OnDragEnd reuses it as the throw speed.
    /// </summary>
    private float velocity = 7;
    private float acceleration = 15;
    /// <summary>
    /// Degrees added to every planet-normal angle that the snap modes use.
    /// </summary>
    public float snapOffset;
    /// <summary>
    /// Seconds since OnDragStart; drives the bob, the pointer-offset ramp and the floaty wobble.
    /// </summary>
    private float grabTime;
    private GrabTrigger grabTrigger;

    private Color originalColor;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// World-space size of the body's box collider, used for every overlap box cast.
    /// </summary>
    private Vector2 boxCastSize;

    /// <summary>
    /// True when the last box cast hit nothing except this body; OnDragEnd lets go only when it is
    /// set.
    /// </summary>
    private bool canRelease;
    private Vector3 dragStartPosition;
    private Vector3 lastDragPosition;
    private Quaternion dragStartRotation;
    private Quaternion lastDragRotation;
    private float dragReturnTime;
    private bool returning;
    /// <summary>
    /// Distance the target is pushed out along the normal; set from the collider in
    /// CreateGrabTriggerCollider.
    /// </summary>
    private float pointerOffset;

    private float planetRadius;

    private Vector2 oldColliderSize;
    private BoxCollider2D boxCollider;

    private static float grabbableZ = -27;

    private int numCollisions;

    private void Awake()
    {
        // The trigger is created as a separate root object, not a child, so it does not inherit
        // this body's transform; GrabTrigger copies the transform itself instead.
        grabTrigger = new GameObject("GrabTrigger").AddComponent<GrabTrigger>();
        grabTrigger.grabbable = this;
    }

    public void Start()
    {
        mask |= 1 << Prefabs.GRAV_BODY_LAYER;
        mask |= 1 << Prefabs.GRAV_BODY_OVER_HOLE_LAYER;
        mask |= 1 << LayerMask.NameToLayer("Default");

        gravBody = gameObject.GetComponent<GravBody>();
        gravBody.rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        grabTrigger.gameObject.SetActive(true);
        grabTrigger.transform.position = new Vector3(grabTrigger.transform.position.x, grabTrigger.transform.position.y, grabbableZ);

        spriteRenderer = this.GetComponent<SpriteRenderer>();
        // Kept so that OnDragEnd can undo the translucent tint applied while dragging.
        originalColor = spriteRenderer.color;

        CreateGrabTriggerCollider();
    }

    /// <summary>
    /// True when every hit is this body's own collider; an empty array also counts as free.
    /// </summary>
    private bool IsCollisionFree(RaycastHit2D[] hits)
    {
        foreach (RaycastHit2D h in hits)
        {
            if (h.collider.gameObject != gameObject)
            {
                return false;
            }
        }
        return true;
    }

    private void FixedUpdate()
    {
        if (grabbed)
        {
            if (returning)
            {
                // Returning after a blocked release: move 12 units per second outward along the
                // line from the gravity source through the last drag position, and release as soon
                // as the box overlaps nothing.
                transform.position += (lastDragPosition - gravBody.mvpForce.position).normalized * Time.deltaTime * 12;
                RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position, boxCastSize, transform.eulerAngles.z, Vector2.zero, 0, mask);
                if(IsCollisionFree(hits))
                {
                    canRelease = true;
                    returning = false;
                    // Zero speed, so the automatic release drops the body instead of throwing it.
                    velocity = 0;
                    OnDragEnd();
                }
            }
            else
            {
                // Clearing physics motion leaves only the scripted moves below acting on the body
                // while it is held.
                gravBody.rigidBody.angularVelocity = 0;
                gravBody.rigidBody.velocity = Vector2.zero;

                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Flattened to z 0, so distances ignore the camera's depth.
                mousePos.z = 0;

                Vector3 normal = (transform.position - gravBody.mvpForce.position).normalized;

                // The target is the pointer plus a bob of up to 0.24 units along the planet
                // normal.
                targetPosition = mousePos + normal * Mathf.Sin(grabTime) * 0.24f;
                if (pointerOffset != 0)
                {
                    // Ramps the offset in over half a second: with pointerOffset 0.6 the term is
                    // 1.2 × grabTime, which reaches 0.6 at grabTime 0.5 and is clamped there.
                    targetPosition += normal * Mathf.Clamp(
                        grabTime * pointerOffset * 2,
                        0,
                        pointerOffset
                        );
                }

                float d = Vector3.Distance(transform.position, targetPosition);
                // Speed grows with distance: 2 plus 4 per unit away, so a target 3 units away
                // gives 14; the cap is 32.
                velocity = 2 + d * 4;
                if (velocity > 32) velocity = 32;

                // A zero-distance box cast is an overlap test at the current pose.
                RaycastHit2D[] hits = Physics2D.BoxCastAll(transform.position, boxCastSize, transform.eulerAngles.z, Vector2.zero, 0, mask);
                if (IsCollisionFree(hits))
                {
                    canRelease = true;
                }
                else
                {
                    canRelease = false;
                }

                // The cast above runs before this move, so canRelease describes the pose at the
                // start of the step.
                gravBody.rigidBody.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * velocity);

                if (snapMode == GrabSnapMode.SnapTo90)
                {
                    // SnapTo90 tries the normal angle plus 0, 90, 180 and 270 and keeps the one
                    // closest to the current rotation; for example, normal 30 and rotation 200
                    // give candidates 30, 120, 210 and 300, and 210 wins.
                    float currentNormalAngleForOffset = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg + snapOffset;

                    float snapAngle = currentNormalAngleForOffset;
                    float snapAngleDistance = 1000;
                    foreach (float a in snapTo90Angles)
                    {
                        float tmp = currentNormalAngleForOffset + a;
                        float d2 = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, tmp));
                        if (d2 < snapAngleDistance)
                        {
                            snapAngleDistance = d2;
                            snapAngle = tmp;
                        }
                    }
                    snapAngle = ApplyFloatyAngle(snapAngle);
                    // Turns at most 60 degrees per second toward the chosen angle.
                    gravBody.rigidBody.rotation = Mathf.MoveTowardsAngle(
                        transform.eulerAngles.z,
                        snapAngle,
                        Time.deltaTime * 60
                        );
                }
                else if (snapMode == GrabSnapMode.Upright)
                {
                    // Upright always aims at the normal angle plus snapOffset.
                    float currentNormalAngle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg + snapOffset;
                    currentNormalAngle = ApplyFloatyAngle(currentNormalAngle);
                    gravBody.rigidBody.rotation = Mathf.MoveTowardsAngle(transform.eulerAngles.z, currentNormalAngle, Time.deltaTime * 60);
                }
                else if (snapMode == GrabSnapMode.HorizontalPlus90)
                {
                    // HorizontalPlus90 picks the normal angle or its opposite, whichever is nearer
                    // the current rotation, so the body may settle either way round.
                    float n1 = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg + snapOffset;
                    float n2 = Mathf.Atan2(-normal.y, -normal.x) * Mathf.Rad2Deg + snapOffset;
                    float d1 = Mathf.Abs(Mathf.DeltaAngle(n1, transform.eulerAngles.z));
                    float d2 = Mathf.Abs(Mathf.DeltaAngle(n2, transform.eulerAngles.z));
                    float a;
                    if (d1 < d2)
                    {
                        a = n1;
                    }
                    else
                    {
                        a = n2;
                    }
                    a = ApplyFloatyAngle(a);
                    gravBody.rigidBody.rotation = Mathf.MoveTowardsAngle(transform.eulerAngles.z, a, Time.deltaTime * 60);
                }
                else if (snapMode == GrabSnapMode.Horizontal)
                {
                    // Horizontal makes the same choice, with both candidates turned a further 90
                    // degrees.
                    float n1 = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg + snapOffset + 90;
                    float n2 = Mathf.Atan2(-normal.y, -normal.x) * Mathf.Rad2Deg + snapOffset + 90;
                    float d1 = Mathf.Abs(Mathf.DeltaAngle(n1, transform.eulerAngles.z));
                    float d2 = Mathf.Abs(Mathf.DeltaAngle(n2, transform.eulerAngles.z));
                    float a;
                    if (d1 < d2)
                    {
                        a = n1;
                    }
                    else
                    {
                        a = n2;
                    }
                    a = ApplyFloatyAngle(a);
                    gravBody.rigidBody.rotation = Mathf.MoveTowardsAngle(transform.eulerAngles.z, a, Time.deltaTime * 60);
                }

                // The particles follow the pointer, not the body.
                Prefabs.grabParticles.transform.position = mousePos;
                // Recorded on every held step; a blocked release later returns outward along this
                // point's direction from the gravity source.
                lastDragPosition = transform.position;
                lastDragRotation = transform.rotation;
                grabTime += Time.deltaTime;
            }

        }
    }

    /// <summary>
    /// Called by GrabTrigger on mouse down. The grab layer picked here keeps the over-hole
    /// distinction, so OnDragEnd can map it back to the matching grav-body layer.
    /// </summary>
    public void OnDragStart()
    {
        grabTrigger.transform.position = new Vector3(grabTrigger.transform.position.x, grabTrigger.transform.position.y, grabbableZ);
        grabbed = true;
        gravBody.grabbed = true;

        if(gameObject.layer == Prefabs.GRAV_BODY_OVER_HOLE_LAYER)
        {
            gameObject.layer = Prefabs.GRAB_OVER_HOLE_LAYER;
        }
        else
        {
            gameObject.layer = Prefabs.GRAB_LAYER;
        }

        // Restarts the bob, the offset ramp and the wobble.
        grabTime = 0;

        Color c = spriteRenderer.color;
        c.a = 0.6f;
        spriteRenderer.color = c;

        dragStartPosition = transform.position;
        dragStartRotation = transform.rotation;

        Prefabs.grabParticles.SetActive(true);
        Prefabs.grabParticles.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        spriteRenderer.sortingLayerName = "Grabbable";

        returning = false;

        Transform planet = gravBody.mvpForce.gravZone.transform.parent;
        planetRadius = planet.GetComponent<CircleCollider2D>().radius * planet.lossyScale.x;
    }

    /// <summary>
    /// Called on mouse up, and by FixedUpdate once a return is clear with canRelease just set. When
    /// the body is clear, gravity, colour, layer and sorting are restored and the body is thrown;
    /// when it is blocked, the body stays grabbed and starts returning.
    /// </summary>
    public void OnDragEnd()
    {
        Prefabs.grabParticles.SetActive(false);
        if (canRelease)
        {
            grabbed = false;
            gravBody.grabbed = false;
            gravBody.SetGravityEnabled(true);

            // The throw speed is the last follow speed capped at 10, so 14 becomes 10.
            if (velocity > 10) velocity = 10;
            Vector3 dir = (transform.position - gravBody.mvpForce.position).normalized;
            // The throw aims at the pointer target, with the ramped-in pointer offset along the
            // current normal taken back out.
            gravBody.rigidBody.velocity = (targetPosition - transform.position - dir * pointerOffset).normalized * velocity;
            
            spriteRenderer.color = originalColor;

            if (gameObject.layer == Prefabs.GRAB_OVER_HOLE_LAYER)
            {
                gameObject.layer = Prefabs.GRAV_BODY_OVER_HOLE_LAYER;
            }
            else
            {
                gameObject.layer = Prefabs.GRAV_BODY_LAYER;
            }
            spriteRenderer.sortingLayerID = gravBody.targetSortingLayer;
        }
        else
        {

            // Steps outward from the drag start along its normal, 0.25 units at a time up to 10
            // units, and moves dragStartPosition to the first free spot plus 0.02; if no step is
            // clear, it stays where it was.
            Vector3 pushDirection = (dragStartPosition - gravBody.mvpForce.position).normalized;
            float dragAngle = dragStartRotation.eulerAngles.z;

            for (float d = 0; d < 10; d += 0.25f)
            {
                RaycastHit2D[] backHits = Physics2D.BoxCastAll(dragStartPosition + pushDirection * d, boxCastSize, dragAngle, Vector2.zero, 0, mask);
                if(IsCollisionFree(backHits))
                {
                    dragStartPosition = dragStartPosition + pushDirection * (d + 0.02f);
                    break;
                }
            }

            returning = true;
            dragReturnTime = 0;
        }
    }

    private T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    /// <summary>
    /// Gives the trigger a box one unit larger on each local axis than the body's box, and derives
    /// boxCastSize and pointerOffset from the body's box. For SnapTo90 and HorizontalPlus90 the
    /// offset is half the world width, and for Horizontal half the world height, plus 0.1; a 2×1
    /// box at scale 1 in SnapTo90 gives 1.1.
    /// </summary>
    private void CreateGrabTriggerCollider()
    {
        if (gameObject.GetComponent<BoxCollider2D>())
        {
            BoxCollider2D originalBoxCollider = gameObject.GetComponent<BoxCollider2D>();
            BoxCollider2D newBoxCollider = grabTrigger.gameObject.AddComponent<BoxCollider2D>();
            // GrabTrigger copies the body's world scale, so the extra unit is scaled too: size 2
            // at scale 0.5 gives a trigger 1.5 wide against a body 1 wide.
            newBoxCollider.size = new Vector2(originalBoxCollider.size.x + 1, originalBoxCollider.size.y + 1);
            newBoxCollider.isTrigger = true;

            boxCastSize = new Vector2(originalBoxCollider.size.x * originalBoxCollider.transform.lossyScale.x, originalBoxCollider.size.y * originalBoxCollider.transform.lossyScale.y);
            if (snapMode == GrabSnapMode.SnapTo90)
            {
                pointerOffset = (originalBoxCollider.size.x / 2f) * this.transform.lossyScale.x;
            }
            if (snapMode == GrabSnapMode.Horizontal)
            {
                pointerOffset = (originalBoxCollider.size.y / 2f) * this.transform.lossyScale.y;
            }
            if (snapMode == GrabSnapMode.HorizontalPlus90)
            {
                pointerOffset = (originalBoxCollider.size.x / 2f) * this.transform.lossyScale.x;
            }
            // None and Upright modes get only this 0.1.
            pointerOffset += 0.1f;
        }
        else if (gameObject.GetComponent<CircleCollider2D>())
        {
            CircleCollider2D originalCollider = gameObject.GetComponent<CircleCollider2D>();
            CircleCollider2D newCollider = grabTrigger.gameObject.AddComponent<CircleCollider2D>();
            newCollider.radius = originalCollider.radius;
            newCollider.isTrigger = true;
            Debug.LogError("circle cast missing");
        }
        else
        {
            Debug.LogError("unsupported grab collider: " + gameObject.name, gameObject);
        }
    }

    /// <summary>
    /// Adds a slow wobble of up to 3 degrees, repeating about every 9 seconds of grabTime (2π /
    /// 0.7).
    /// </summary>
    private float ApplyFloatyAngle(float angle)
    {
        return angle + Mathf.Sin(grabTime * 0.7f) * 3;
    }
}
