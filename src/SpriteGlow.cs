/*
 * Cycles a sprite's colour between the colour it had at Start and glowColor, channel by channel,
 * alpha included.
 */
using UnityEngine;

public class SpriteGlow : MonoBehaviour {
    private SpriteRenderer sr;
    public Color glowColor = Color.white;
    private Color startColor;
    private Color deltaColor;
    public float glowSpeed = 2;

	private void Start () {
        sr = GetComponent<SpriteRenderer>();
        startColor = sr.color;
        deltaColor = glowColor - startColor;
    }

	private void Update () {
        Color c = startColor;
        // f goes from 0 to 1 and back. With glowSpeed 2, a full cycle takes π, or about 3.14
        // seconds.
        float f = (Mathf.Sin(Time.time * glowSpeed) + 1) * 0.5f;
        c.r = startColor.r + deltaColor.r * f;
        c.g = startColor.g + deltaColor.g * f;
        c.b = startColor.b + deltaColor.b * f;
        c.a = startColor.a + deltaColor.a * f;
        sr.color = c;
    }
}
