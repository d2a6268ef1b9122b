/*
 * Animates the sign panel. Show places the image at the clicked sign's screen position, hides it,
 * and switches to show mode. Update then grows, turns and moves it to a fixed spot while the GUI
 * group fades out. Hide switches to hide mode, and Update reverses the effect until the panel
 * deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignCanvas : MonoBehaviour {
    /// <summary>
    /// mode starts at 0, which equals MODE_SHOW.
    /// </summary>
    private int MODE_SHOW = 0, MODE_HIDE = 1;
    private int mode;
    private Vector3 scale = new Vector3(0.22f, 0.22f, 1);
    private Vector3 eulers = new Vector3(0, 0, -180);
    private Vector3 startPosition;
    private Vector3 targetPosition = new Vector3(-10.7f, 0, 0);
    private float startTime;
    public Transform signImage;
    public CanvasGroup guiCanvasGroup;

    private void Start () {
    }

    private void Update () {
        // Hiding falls, shrinks and spins until the scale reaches zero or y passes -1000, then
        // deactivates the whole panel, which also stops Update.
        if (mode == MODE_HIDE) {
            signImage.localPosition += new Vector3(0, -750, 0) * Time.deltaTime;
            signImage.localScale -= scale * Time.deltaTime * 1f;
            signImage.localEulerAngles -= eulers * Time.deltaTime * 1.75f;
            
            if (signImage.localPosition.y < -1000 || signImage.localScale.x <= 0) {
                gameObject.SetActive(false);
            }

            guiCanvasGroup.alpha += Time.deltaTime * 12;
        } else if (mode == MODE_SHOW) {
            // The lerp parameter, the scale and the rotation all advance at 2.75 per second from
            // their start values. All three finish after about 0.36 seconds (1 / 2.75). Scale
            // grows by 0.22 × 2.75 per second, and the angle moves from -180 toward 0.
            if (signImage.localScale.x < scale.x) {
                startTime += Time.deltaTime * 2.75f;
                signImage.localPosition = Vector3.Lerp(startPosition, targetPosition, startTime);
                signImage.localScale += scale * Time.deltaTime * 2.75f;
                signImage.localEulerAngles -= eulers * Time.deltaTime * 2.75f;

                // Snapping to the exact targets removes the overshoot left by the last frame's
                // step.
                if (signImage.localScale.x >= scale.x) {
                    signImage.localPosition = targetPosition;
                    signImage.localScale = scale;
                    signImage.localEulerAngles = Vector3.zero;
                }

                // At 12 per second, the GUI group goes from fully visible to hidden in about 0.08
                // seconds.
                guiCanvasGroup.alpha -= Time.deltaTime * 12;
            }
        }
    }

    public void Show(Sign sign) {
        mode = MODE_SHOW;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(sign.GetSpawnWorldPosition());
        // Screen pixels are shifted so the screen centre becomes the origin. For example, on a
        // 1920×1080 screen a sign at (960, 540) maps to (0, 0).
        Vector3 pos = new Vector3(-Screen.width / 2f, -Screen.height / 2f);
        pos += screenPos;
        startPosition = pos;

        signImage.localPosition = pos;
        startTime = 0;

        signImage.localScale = Vector3.zero;
        signImage.localEulerAngles = eulers;
        signImage.GetComponent<Collider2D>().enabled = true;
        gameObject.SetActive(true);
        signImage.Find("SignText").GetComponent<Text>().text = sign.text;
    }

    public void Hide() {
        mode = MODE_HIDE;

        // The collider is turned off so the falling image no longer takes clicks.
        signImage.GetComponent<Collider2D>().enabled = false;
    }
}
