/*
 * On Start, sets the GravBody's velocity from an angle in degrees and a speed: an angle of 90 with
 * a magnitude of 2 gives (0, 2).
 */
using UnityEngine;

public class InitialVelocity : MonoBehaviour {

    public float angle;
    public float magnitude = 1f;

    void Start() {
        ApplyVelocity(angle, magnitude);
    }

    void Update() {

    }

    public void ApplyVelocity(float angle, float magnitude) {
        float angleRad = Mathf.Deg2Rad * angle;
        Vector2 direction = new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));

        GetComponent<GravBody>().SetVelocity(direction * magnitude); 
    }
}
