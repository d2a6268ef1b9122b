/*
 * Camera that follows a GravBody around the gravity centre it orbits, and lets a finger scroll
 * orbit and zoom the view by hand. Each frame, Update picks one of three modes. During a scroll,
 * ApplyScroll maps the finger offset to an orbit angle, distance and size, and samples are fed to
 * the shared velocity system. After a scroll ends the camera is locked and coasts on that fling.
 * Otherwise, FocusTarget eases the position, rotation and size toward the body. SetTarget must be
 * called before anything runs.
 */
using UnityEngine;


public class FollowCamera : GameCamera
{
    GravBody targetBody;

    public Vector3 scrollStartPosition;
    public float scrollStartRotation;
    
    Vector3 targetPosition;
    float targetAngle;
    float targetSize;
    
    /// <summary>
    /// locked is set whenever a scroll ends and is cleared only by SetLocked(false), which also
    /// cancels scrolling.
    /// </summary>
    bool flipAround,
        allowScroll,
        locked;

    float scrollTargetAngle;
    float scrollStartAngle;
    
    float distanceOffset;
    Vector3 lastScrollDifference;

    FlipButton flipButton;

    float maxScrollAngle = 60;

    DeviceOrientation lastDeviceOrientation;

    /// <summary>
    /// userSize is the zoom chosen by scrolling, starting at the default, and it is the smallest
    /// size FocusTarget aims for.
    /// </summary>
    float userSize;

    int flatGravityMask;
    
	void Start ()
    {
        // This mask is used by the flat-gravity raycast and covers the planet, grav body,
        // grav-body-over-hole and Default layers.
        flatGravityMask |= 1 << Prefabs.PLANET_LAYER;
        flatGravityMask |= 1 << Prefabs.GRAV_BODY_LAYER;
        flatGravityMask |= 1 << Prefabs.GRAV_BODY_OVER_HOLE_LAYER;
        flatGravityMask |= 1 << LayerMask.NameToLayer("Default");
        

        lastDeviceOrientation = DeviceOrientation.LandscapeLeft;

        targetPosition = transform.position;
        targetSize = Camera.main.orthographicSize;

        targetAngle = transform.eulerAngles.z;

        userSize = GameCamera.defaultSize;


    }
    
	void Update ()
    {
        if (targetBody == null)
        {
            return;
        }

        // The orientation is compared with the last one seen, so the GUI target angle is only set
        // when the device actually turns.
        if (Input.deviceOrientation != lastDeviceOrientation)
        {
            float angle = GetDeviceAngle();
            lastDeviceOrientation = Input.deviceOrientation;

            GUIDeviceOrientator.SetTargetAngle(angle);
        }

        if (scrolling)
        {
            // The offset is divided by screen height, so a drag across the full height gives 1 at
            // any resolution; because start minus current is used, dragging right gives a negative
            // x.
            Vector3 difference = scrollingStartMousePosition - Input.mousePosition;
            difference /= Screen.height;

            ApplyScroll(difference.x, difference.y);
            
            // Every scrolling frame also feeds the velocity system, whose last four samples become
            // the fling on release.
            velocitySystem.Frame(difference.x, difference.y);
            lastScrollDifference = difference;

        } else if(locked)
        {
            if (velocitySystem.hasVelocity)
            {
                // The fling continues from the last applied offset, adding velocity × deltaTime
                // each frame. lastScrollDifference is updated only after ApplyScroll, which reads
                // it.
                Vector3 scroll = lastScrollDifference;
                scroll.x += (velocitySystem.xVelocity * Time.deltaTime);
                scroll.y += (velocitySystem.yVelocity * Time.deltaTime);
                
                ApplyScroll(scroll.x, scroll.y);

                velocitySystem.UpdateVelocity();
                lastScrollDifference = scroll;
            }
        }
        else
        {
            FocusTarget();
        }

        GUIDeviceOrientator.StaticUpdate();
    }

    private void ApplyScroll(float xDifference, float yDifference)
    {
        Vector3 planetPos = targetBody.mvpForce.position;
        planetPos.z = transform.position.z;

        float planetMaxDist = (targetBody.mvpForce.gravZone.radius * targetBody.mvpForce.gravZone.transform.lossyScale.x) - 10;
        
        // yDiff is the change in the vertical offset since the last applied frame, so zoom follows
        // movement rather than the total drag.
        float yDiff = (lastScrollDifference.y - yDifference);
        float orthographicSize = Camera.main.orthographicSize;

        float currentDist = Vector3.Distance(transform.position, planetPos);
        float dist = currentDist;

        float pushConstant = 0.17f;

        Vector3 targetBodyPos = targetBody.transform.position;

        targetBodyPos.z = transform.position.z;
        
        // Both branches use the same size formula: a negative yDiff grows the size and a positive
        // one shrinks it. For example, size 10 and yDiff −0.05 give 10.3, and the orbit distance
        // moves at most 0.125 toward 1.5 units beyond the body.
        if (yDiff < 0)
        {
            Camera.main.orthographicSize = orthographicSize - (yDiff * orthographicSize) * 0.6f;
            dist = Mathf.MoveTowards(currentDist, Vector3.Distance(targetBodyPos, planetPos) + 1.5f, -yDiff * (orthographicSize) * 0.25f);
        }
        else if (yDiff > 0)
        {
            Camera.main.orthographicSize = orthographicSize - (yDiff * orthographicSize) * 0.6f;
            dist = Mathf.MoveTowards(currentDist, Vector3.Distance(targetBodyPos, planetPos) + 1.5f, yDiff * (orthographicSize) * 0.25f);
        }
        
        // The size is clamped to 8–18 and stored as userSize, so FocusTarget keeps this zoom after
        // the scroll.
        this.userSize = Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, 8, 18);

        float circum = currentDist * 2 * Mathf.PI;

        // Degrees per unit of offset are 27% of the orbit circumference, limited to 10–30; a
        // distance of 10 gives about 62.8 × 0.27 ≈ 17.
        float angleSpeed = circum * 0.27f;

        if (angleSpeed > 30)
        {
            angleSpeed = 30;
        }
        else if (angleSpeed < 10)
        {
            angleSpeed = 10;
        }

        float speed = xDifference * angleSpeed;

        // The angle is measured from the scroll start, so an offset of 0 puts the camera back at
        // its start angle; adding 90 undoes the −90 used when scrollStartAngle was computed.
        float ang = scrollStartAngle - speed;

        float rad = (ang + 90) * Mathf.Deg2Rad;

        transform.position = planetPos + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * dist;

        // The camera roll turns by the same number of degrees as the orbit angle, so the view
        // keeps its starting orientation relative to the gravity centre.
        float r = scrollStartRotation - speed;

        transform.eulerAngles = new Vector3(0, 0, r);

    }
    
    void FixedUpdate()
    {
        if (targetBody == null)
        {
            return;
        }



    }

    public void FocusTarget()
    {
        Vector3 velocity = targetBody.rigidBody.velocity;

        // By default, the camera's up is the direction from the gravity centre to the body.
        Vector3 targetDirection = (targetBody.transform.position - targetBody.mvpForce.position).normalized;

        // If the body was last on flat gravity, a ray is cast along that gravity's direction. When
        // the first hit in the results that is not the body is that same flat-gravity object, up
        // becomes the opposite of that direction.
        if (targetBody.wasOnFlatGravity)
        {
            Vector3 targetNormal = targetBody.lastFlatGravity.GetDirection();

            RaycastHit2D[] hits = Physics2D.RaycastAll(targetBody.transform.position, targetNormal, 20, flatGravityMask);

            GameObject firstHit = null;

            foreach(RaycastHit2D h in hits)
            {
                if(h.collider.gameObject != targetBody.gameObject)
                {
                    firstHit = h.collider.gameObject;
                    break;
                }
            }

            if (firstHit == targetBody.lastFlatGravity.gameObject)
            {
                targetDirection = -targetNormal;
            }
        }

        targetAngle = 0;
        float rotationSpeed = 0;

        // A flip also offsets the angle by the device angle and turns at a fixed 270° per second.
        if (flipAround)
        {
            targetAngle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg - 90 - GetDeviceAngle();
            rotationSpeed = 180 + 90;
        }
        else
        {
            targetAngle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg - 90;

            float delta = Mathf.Abs(Mathf.DeltaAngle(targetAngle, transform.eulerAngles.z));

            // If the target is more than 90° away, the camera aims for the opposite angle instead,
            // so it never turns further than 90°.
            if (delta > 90)
            {
                targetAngle += 180;

                delta = Mathf.Abs(Mathf.DeltaAngle(targetAngle, transform.eulerAngles.z));
            }

            // The speed is delta raised to 1.5, times 4, capped at 32° per second; delta 1 gives 4
            // and delta 4 gives 32.
            rotationSpeed = Mathf.Sqrt(delta * delta * delta) * 4;

            if (rotationSpeed > 32)
            {
                rotationSpeed = 32;
            }

            // This stop keeps a resting body that is already within half a degree from causing
            // further tiny turns.
            if(velocity.magnitude < 0.1f && delta < 0.5f)
            {
                rotationSpeed = 0;
            }
        }

        if(rotationSpeed != 0)
        {
            transform.rotation = Quaternion.RotateTowards
            (
                transform.rotation,
                Quaternion.Euler(new Vector3(0, 0, targetAngle)),
                Time.deltaTime * rotationSpeed
            );
        }
        
        if (flipAround)
        {
            // The flip ends, and the button is told, once the angle is within 0.01° of the
            // target, as the angle read back from the rotation is rarely exact. This needs
            // SetFlipButton to have been called.
            if (Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.z, targetAngle)) < 0.01f)
            {
                flipAround = false;
                flipButton.OnFlipFinish();
            }
        }

        // The look point sits above the body along up, 1.5 units when on the ground and 1 unit in
        // the air, and then leads the body by a quarter of its velocity, capped at length 2.
        targetPosition = targetBody.transform.position;

        if (targetBody.onGround) {
            targetPosition += targetDirection * 1.5f;
        }
        else
        {
            targetPosition += targetDirection;
        }

        targetPosition.z = transform.position.z;

        Vector3 velConstant = velocity * 0.25f;


        if(velConstant.magnitude > 2.0f)
        {
            velConstant = velConstant.normalized * 2.0f;
        }
        

        targetPosition += velConstant;
        
        float posDist = Vector3.Distance(targetPosition, transform.position);

        // The follow speed is the lag raised to 1.5, times 1.15, kept within 1–25 units per
        // second; a lag of 4 gives 9.2.
        float posSpeed = Mathf.Sqrt(posDist * posDist * posDist) * 1.15f;

        if(posSpeed < 1)
        {
            posSpeed = 1;
        }
        else if(posSpeed > 25)
        {
            posSpeed = 25;
        }

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * posSpeed);

        //camera zoom
        targetSize = velocity.magnitude;

        // The target size is the body's speed, never below userSize, plus 1% of the squared lag;
        // for example, speed 5, userSize 8 and lag 3 give 8.09.
        if(targetSize < userSize)
        {
            targetSize = userSize;
        }

        targetSize += posDist * posDist * 0.010f;

        // The zoom speed is (gap / 8 × userSize) raised to 1.5, kept within 1–32 size units per
        // second.
        float sizeSpeed = (Mathf.Abs(Camera.main.orthographicSize - targetSize) / 8) * userSize;
        sizeSpeed = Mathf.Sqrt(sizeSpeed * sizeSpeed * sizeSpeed);


        if(sizeSpeed < 1)
        {
            sizeSpeed = 1;
        }
        else if(sizeSpeed > 32)
        {
            sizeSpeed = 32;
        }

        Camera.main.orthographicSize = Mathf.MoveTowards(Camera.main.orthographicSize, targetSize, Time.deltaTime * sizeSpeed);
    }

    public void SetTarget(GravBody body)
    {
        targetBody = body;
    }
    
    public Transform GetTarget()
    {
        return targetBody.transform;
    }

    public void FlipAround()
    {
        flipAround = true;
    }

    public void SetFlipButton(FlipButton flipButton)
    {
        this.flipButton = flipButton;
    }
    
    void OnEnable()
    {
        // The velocity system is static and shared by all game cameras, so enabling this camera
        // clears any leftover fling.
        GameCamera.velocitySystem.Reset();
    }

    public void SetLocked(bool l)
    {
        locked = l;

        if (!locked)
        {
            this.scrolling = false;
        }
    }

    public float GetDeviceAngle()
    {
        switch(Input.deviceOrientation)
        {
            // Face up, face down and unknown orientations fall to the default and give 0.
            case DeviceOrientation.LandscapeLeft: return 0; 
            case DeviceOrientation.LandscapeRight: return 180; 
            case DeviceOrientation.Portrait: return 90; 
            case DeviceOrientation.PortraitUpsideDown: return 270; 
            default: return 0;
        }
    }

    public override void OnFingerScrollStart()
    {
        base.OnFingerScrollStart();

        this.lastScrollDifference = Vector3.zero;

        this.scrollStartRotation = this.transform.eulerAngles.z;
        this.scrollStartPosition = this.transform.position;

        // Angles are measured around the gravity centre with −90 applied, so a camera straight
        // above it has angle 0.
        Vector3 v = transform.position - targetBody.mvpForce.position;
        
        this.scrollStartAngle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90;



        Vector3 v2 = targetPosition - targetBody.mvpForce.position;

        this.scrollTargetAngle = Mathf.Atan2(v2.y, v2.x) * Mathf.Rad2Deg - 90;
    }

    public override void OnFingerScrollEnd()
    {
        // Ending a scroll always locks the camera, so it stays where it was left, coasting if it
        // has velocity, until SetLocked(false) is called.
        locked = true;

        // Only a scroll in progress produces a fling; otherwise the stored samples and velocity
        // are cleared.
        if (this.scrolling)
        {
            velocitySystem.Finish();
            base.OnFingerScrollEnd();
        }
        else
        {
            
            velocitySystem.Reset();
        }
    }
}
