/*
 * Turns a light and a dark water sprite in a repeating sawtooth. Each angle grows from its
 * starting value and drops back by repeatAngle whenever it reaches it. The dark layer turns at 80%
 * of the light layer's speed. For example, with speed 5 and repeatAngle 10, the light layer wraps
 * every 2 seconds and the dark one every 2.5.
 */
using UnityEngine;

public class WaterRotation : MonoBehaviour {
    public float direction = 1;
    public float rotationSpeed = 5;
    public float rotationSpeedDark;
    public float repeatAngle = 10;

    public Color splashColor = Color.white;

    private float startAngle;
    private float startAngleDark;
    private float addAngle;
    private float addAngleDark;
    private Transform waterTransform;
    private Transform darkWaterTransform;
    private SpriteRenderer spriteRenderer;

    private Vector3 scale;
    private Vector3 darkScale;
    private Vector3 scaleBounce = new Vector3(0.005f, 0.005f, 0.005f);
    private Vector3 darkScaleBounce = new Vector3(0.005f, 0.005f, 0.005f);


    private void Start () {
        waterTransform = transform.Find("WaterSprite");
        darkWaterTransform = transform.Find("WaterSprite_dark");
        startAngle = waterTransform.eulerAngles.z;
        startAngleDark = darkWaterTransform.eulerAngles.z;
        spriteRenderer = waterTransform.gameObject.GetComponent<SpriteRenderer>();

        // The dark speed is always derived here, so a value set in the inspector is overwritten.
        rotationSpeedDark = rotationSpeed * 0.8f;

        darkScale = darkWaterTransform.localScale - darkScaleBounce;
        scale = waterTransform.localScale - scaleBounce;
    }

    private void Update () {
        addAngle += Time.deltaTime * rotationSpeed;
        addAngleDark += Time.deltaTime * rotationSpeedDark;

        if (addAngle >= repeatAngle) {
            // Subtracting instead of resetting to zero keeps any overshoot beyond repeatAngle, so
            // the speed stays even across the wrap.
            addAngle -= repeatAngle;
        }
        if (addAngleDark >= repeatAngle) {
            addAngleDark -= repeatAngle;
        }

        waterTransform.eulerAngles = new Vector3(0, 0, startAngle + addAngle * direction);
        darkWaterTransform.eulerAngles = new Vector3(0, 0, startAngleDark + addAngleDark * direction);
    }

    public Color GetSplashColor() {
        return splashColor;
    }
}
