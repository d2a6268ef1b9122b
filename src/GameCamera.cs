/*
 * Base for cameras driven by finger scrolling. OnFingerScrollStart sets scrolling and records the
 * pointer, position and size at the start of the scroll, and OnFingerScrollEnd clears the flag.
 * The velocity system is static, so all subclasses share one fling state.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public static float defaultSize = 8;
    protected static CameraVelocitySystem velocitySystem = new CameraVelocitySystem();

    protected bool scrolling;
    protected Vector3 scrollingStartMousePosition,
        scrollingStartCameraPosition;
    protected float scrollingStartSize;

    public virtual void OnFingerScrollStart()
    {
        scrolling = true;
        scrollingStartCameraPosition = transform.position;
        scrollingStartMousePosition = Input.mousePosition;
        scrollingStartSize = Camera.main.orthographicSize;
    }

    public virtual void OnFingerScrollEnd()
    {
        scrolling = false;
    }

    public virtual void OnBecomeActive()
    {
    }

    public virtual void OnBecomeInActive()
    {
    }
}
