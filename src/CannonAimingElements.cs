using UnityEngine;

/// <summary>
/// The cannon controls' sprites (turn left, turn right, fire), faded in when cannon aiming starts
/// and out when the cannon fires.
/// </summary>
public class CannonAimingElements : MonoBehaviour {

    private float fadeSpeed = 4;
    private float alpha = 0;
    private float targetAlpha = 0;

    void Update() {
        alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime * fadeSpeed);
        ApplyAlpha();
    }

    /// <summary>
    /// Controls hidden with their object start from nothing the next time they fade in.
    /// </summary>
    void OnDisable() {
        alpha = targetAlpha = 0;
        ApplyAlpha();
    }

    private void ApplyAlpha() {
        foreach (Transform child in transform) {
            SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
            if (sr) {
                Color c = sr.color;
                c.a = alpha;
                sr.color = c;
            }
        }
    }

    public void FadeIn() {
        targetAlpha = 1;
    }

    public void FadeOut() {
        targetAlpha = 0;
    }
}
