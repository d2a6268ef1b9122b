/*
 * Turns a pointer drag that begins on this object's circle collider into an aim for the parent
 * BallAiming. OnMouseDown starts the drag. On each Update while the button is held, the FingerGrab
 * child follows the pointer, clamped to maxDistance; the main camera zooms out when the aim area
 * nears a screen edge; and an angle and strength are sent to the aim. Releasing the button
 * launches the ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerAiming : MonoBehaviour
{

    float minDistance = 2;
    float cameraMaxDistance = 4;
    


    GameObject trigger, grab;
    bool mouseDown;

    BallAiming aiming;

    float maxDistance;
    float distance;
    float cameraZeroDistance;

    CircleCollider2D circle;

    float cameraZoomTarget;

    Vector3 zoomPosition;

	void Start ()
    {
        circle = GetComponent<CircleCollider2D>();
        aiming = transform.parent.GetComponent<BallAiming>();

        grab = transform.Find("FingerGrab").gameObject;
        grab.SetActive(false);

        // These lines replace the field defaults: the dead zone becomes one collider radius and
        // full strength is reached at 3.1 radii.
        maxDistance = circle.radius * 3.1f;
        minDistance = circle.radius;
	}
    
	void Update ()
    {
        // The release is checked before the drag update, so the grab is hidden and the ball
        // launched exactly once, on the frame the button comes up.
        if (Input.GetMouseButtonUp(0))
        {
            if (mouseDown)
            {
                mouseDown = false;

                grab.SetActive(false);

                aiming.LaunchBall();
            }
        }

        if (mouseDown)
        {
            UpdateGrab();
            UpdateAiming();
        }
    }
    
    void OnMouseDown()
    {
        mouseDown = true;
        
        cameraZeroDistance = circle.radius * 1.1f;
        cameraZoomTarget = Camera.main.orthographicSize;

        // A zero zoomPosition tells UpdateCamera that no zoom point has been chosen yet for this
        // drag.
        zoomPosition = Vector3.zero;

        UpdateGrab();
        grab.SetActive(true);
        UpdateAiming();
    }

    void UpdateGrab()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Giving the grab this object's z keeps its local position a purely in-plane pull.
        p.z = transform.position.z;

        grab.transform.position = p;

        // The grab is a child of this object, so its local position is in the same units as the
        // collider radius and can be compared with maxDistance.
        Vector3 local = grab.transform.localPosition;
        distance = local.magnitude;

        if (distance > maxDistance)
        {
            grab.transform.localPosition = local.normalized * maxDistance;
            distance = maxDistance;
        }

        UpdateCamera();
    }
    
    void UpdateCamera()
    {
        Camera c = Camera.main;

        float paddingPercent = 0.85f;
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 edge = Camera.main.WorldToScreenPoint(transform.position + new Vector3(maxDistance, 0, 0));

        // The screen-space length of maxDistance, plus 25%, is the margin kept clear around the
        // object.
        float d = Vector3.Distance(pos, edge) * 1.25f;
        
        Vector3 zoomPos = Vector3.zero;
        bool zoom = false;

        // Since pixelHeight times aspect equals pixelWidth, this is 10% of the screen width.
        float extraOrthoNeeded = c.pixelHeight * c.aspect * 0.1f;

        // When the margin crosses an edge, the zoom point goes near the opposite edge. The zoom
        // below is outward, so the camera moves away from that point, toward the crowded side. An
        // axis with no crossing stays centered.
        if (pos.x - d < 0)
        {
            zoomPos.x = c.pixelWidth - extraOrthoNeeded;
            zoom = true;
        }
        else if (pos.x + d > c.pixelWidth)
        {
            zoomPos.x = extraOrthoNeeded;
            zoom = true;
        }
        else
        {
            zoomPos.x = c.pixelWidth * 0.5f;
        }

        if (pos.y - d < 0)
        {
            zoomPos.y = c.pixelHeight - extraOrthoNeeded;
            zoom = true;
        }
        else if (pos.y + d > c.pixelHeight)
        {
            zoomPos.y = extraOrthoNeeded;
            zoom = true;
        }
        else
        {
            zoomPos.y = 0.5f * c.pixelHeight;
        }

        if (zoom)
        {
            // The world zoom point is fixed on the first zooming frame of a drag, so it does not
            // drift as the camera moves.
            if (zoomPosition == Vector3.zero)
            {
                zoomPosition = c.ScreenToWorldPoint(zoomPos);
            }

            // The negative amount zooms out at 4 size units per second.
            ZoomOrthoCamera(zoomPosition, -Time.deltaTime * 4, c);
        }
    }

    void UpdateAiming()
    {
        if (distance < minDistance)
        {
            aiming.SetArrow(0, 0);
        }
        else
        {
            float strength = grab.transform.localPosition.magnitude;
            strength -= minDistance;

            Vector3 dir = grab.transform.localPosition.normalized;

            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Adding 180° aims opposite the pull, as with a slingshot; pulling straight down
            // (−90°) aims up (90°).
            angle += 180;
            
            // s runs from 0 at minDistance to 1 at maxDistance, because the grab was clamped in
            // UpdateGrab.
            float s = strength / (maxDistance - minDistance);
            
            aiming.SetArrow(angle, s);
        }
    }

    void ZoomOrthoCamera(Vector3 zoomTowards, float amount, Camera camera)
    {
        // The multiplier is the amount relative to the current size. For example, size 10 and
        // amount −0.1 give −0.01, so the camera moves 1% away from zoomTowards and the size grows
        // to 10.1, then is clamped to 8–100.
        float multiplier = (1.0f / camera.orthographicSize * amount);

        camera.transform.position += (zoomTowards - camera.transform.position) * multiplier;

        camera.orthographicSize -= amount;

        camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, 8.0f, 100);
    }
}
