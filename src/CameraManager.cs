/*
 * Keeps one instance that switches the main camera between three camera behaviours and forwards
 * finger-scroll events to the one in use. Awake sizes the orthographic view and the GUI canvas
 * from the screen's physical size. Start fetches the FollowCamera and adds the two cannon cameras,
 * so the switching methods work only after Start has run. Each switching method calls DisableAll
 * first, then enables one behaviour, records it as activeCamera and sets target, which IsTarget
 * compares against.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager : MonoBehaviour {

    private static CameraManager _instance;
    public static CameraManager Instance {
        get {
            return _instance;
        }
    }

    private GameCamera activeCamera;

    private FollowCamera followCamera;
    private CannonAimingCamera cannonAimingCamera;
    private CannonFollowCamera cannonFollowCamera;

    private Transform target;

    private void Awake() {
        // A second instance destroys its game object, but the sizing code below still runs for it
        // because it sits outside this if/else.
        if (_instance != null && _instance != this) {
            Destroy(gameObject);
        } else {
            _instance = this;
        }

        // updating the camera size while taking the aspect ratio into account (now directly based on physical size)
        float widthInInches = Screen.width / Screen.dpi;
        // Screen.dpi can be 0 on some platforms, which makes these values infinite; the main
        // camera then takes the clamped default size below.
        float heightInInches = Screen.height / Screen.dpi;

        float screenHeight = heightInInches * 2.54f;

        // Worked example: a screen 4 inches tall gives 10.16 cm and a view size of 2.46 * 5.08 =
        // 12.4968; a screen 8 inches tall gives 20.32 cm and about 24.99.
        float viewSize = 2.46f * (screenHeight / 2f);

        Camera.main.orthographicSize = viewSize;
        GameCamera.defaultSize = viewSize;
        // Only defaultSize is clamped to 12..16, so the main camera keeps the unclamped value, for
        // example 24.99 against a defaultSize of 16, unless dpi is 0.
        GameCamera.defaultSize = Mathf.Clamp(GameCamera.defaultSize, 12f, 16f);
        if (Screen.dpi == 0) {
            Camera.main.orthographicSize = GameCamera.defaultSize;
        }

        // settings for canvas based on size
        UnityEngine.UI.CanvasScaler canvas = GameObject.Find("GUICanvas").GetComponent<UnityEngine.UI.CanvasScaler>();

        // The scale grows linearly with dpi: 160 dpi gives 0.41664 + 0.45 = 0.86664, and 0 dpi
        // gives 0.45.
        canvas.scaleFactor = Screen.dpi * 0.002604f + 0.45f;

        if (!Debug.isDebugBuild) {
            Camera.main.GetComponent<Antialiasing>().enabled = false;
        }
    }

    void Start() {
        followCamera = Camera.main.GetComponent<FollowCamera>();
        cannonAimingCamera = Camera.main.gameObject.AddComponent<CannonAimingCamera>();
        cannonFollowCamera = Camera.main.gameObject.AddComponent<CannonFollowCamera>();
        // All three behaviours start disabled and activeCamera stays null until one of the
        // switching methods runs.
        DisableAll();
    }

    void Update() {

    }

    /// <summary>
    /// Follows the body the follow camera already has, and makes it the active camera again.
    /// </summary>
    public void FollowCamera() {
        DisableAll();
        followCamera.enabled = true;
        activeCamera = followCamera;
        followCamera.SetLocked(false);
        // The target is read back from the follow camera, so IsTarget matches whatever body it was
        // already following.
        target = followCamera.GetTarget();
    }

    public void FollowCamera(GravBody body) {
        DisableAll();
        followCamera.enabled = true;
        followCamera.SetTarget(body);
        activeCamera = followCamera;
        followCamera.SetLocked(false);

        target = followCamera.GetTarget();
    }

    public void CannonAimingCamera(Cannon cannon, GravBody body) {
        // Returning early keeps SetCannon from resetting the transition timer and the start pose
        // when the same cannon asks again.
        if (cannonAimingCamera.enabled && cannonAimingCamera.GetCannon() == cannon) {
            return; // no need to activate this more than once
        }
        DisableAll();
        cannonAimingCamera.enabled = true;
        cannonAimingCamera.SetCannon(cannon, body);
        activeCamera = cannonAimingCamera;
        // With target null, IsTarget is false for any non-null transform while aiming.
        target = null;
    }

    public void CannonFollowCamera(Cannon cannon, GravBody body) {
        DisableAll();
        cannonFollowCamera.enabled = true;
        cannonFollowCamera.SetCannon(cannon, body);
        activeCamera = cannonFollowCamera;
        target = body.transform;
    }

    private void DisableAll() {
        followCamera.enabled = false;
        cannonAimingCamera.enabled = false;
        cannonFollowCamera.enabled = false;
        activeCamera = null;
        // After DisableAll and until a switching method sets target again, IsTarget is true only
        // for this manager's own transform.
        target = transform;
    }

    public void OnFingerScrollStart() {
        // activeCamera is null after DisableAll, so events that arrive before any switch are
        // dropped.
        if (activeCamera) {
            activeCamera.OnFingerScrollStart();
        }
    }

    public void OnFingerScrollEnd() {
        if (activeCamera) {
            activeCamera.OnFingerScrollEnd();
        }
    }

    public bool IsTarget(Transform transform) {
        return target == transform;
    }

    public void OnPortal() {
        followCamera.SetLocked(false);
    }

    public void DisableCamera() {
        activeCamera.enabled = false;
    }

    public void EnableCamera() {
        activeCamera.enabled = true;
    }
}
