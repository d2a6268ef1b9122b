using UnityEngine;

/// <summary>
/// Singleton that switches the player's controls between ball aiming and cannon aiming.
/// </summary>
public class Controls : MonoBehaviour {

    public static Controls Instance;

    [HideInInspector]
    public ControlsState state = ControlsState.None;

    public CannonAiming cannonAiming;
    public BallAiming ballAiming;

    void Awake() {
        Instance = this;
    }

    void Start() {
        EnterBallAiming(null);
    }

    public void EnterCannonAiming(GravBody body, Cannon cannon) {
        state = ControlsState.Cannon;
        cannonAiming.cannon = cannon;
        cannonAiming.body = body;
        // BallAiming's listeners ignore the ball while its object is inactive.
        ballAiming.gameObject.SetActive(false);
        cannonAiming.gameObject.SetActive(true);
        cannonAiming.OnBecomeActive();
    }

    public void EnterBallAiming(GravBody body) {
        state = ControlsState.Ball;
        cannonAiming.gameObject.SetActive(false);
        ballAiming.gameObject.SetActive(true);
        ballAiming.OnBecomeActive();
    }
}
