/*
 * Places each debris sprite on a horizontal circle of a sphere around its parent DebrisRing and
 * orbits it there, swapping between a front and a back sorting layer as it passes in front of or
 * behind the centre. Start reads the ring's radius and padding, derives the orbit from the
 * sprite's starting height and tints it around the colour given by SetColor, so SetColor must run
 * before Start; Update then advances the angle every frame.
 */
using UnityEngine;

public class Debris : MonoBehaviour {
    
    private DebrisRing debrisRing;
    private SpriteRenderer spriteRenderer;

    private int FRONT_LAYER;
    private int BACK_LAYER;
    
    private float radius;

    public int sortingOrder;

    private float angle = -90f;

    private float speed = 10f;

    Color averageColor;
    float colorPadding = 0.07f;


    // Use this for initialization
    void Start() {
        FRONT_LAYER = SortingLayer.NameToID("DebrisFront");
        BACK_LAYER = SortingLayer.NameToID("DebrisBack");

        debrisRing = transform.parent.gameObject.GetComponent<DebrisRing>();
        
        spriteRenderer = GetComponent<SpriteRenderer>();

        spriteRenderer.sortingOrder = sortingOrder;

        float y = transform.localPosition.y;

        // This is the radius of the circle at height y on a sphere of the ring radius: with radius
        // 10 and y 6, fx is 0.6 and the orbit radius is 10 × 0.8 = 8, before the random padding is
        // added.
        float fx = y / debrisRing.radius;
        radius = debrisRing.radius * Mathf.Sqrt(1f - fx*fx);
        radius += Random.Range(-debrisRing.radiusPadding, debrisRing.radiusPadding);

        Color c = averageColor;
        
        c.r = Mathf.Clamp(c.r + Random.Range(-colorPadding, colorPadding), 0, 1);
        c.g = Mathf.Clamp(c.g + Random.Range(-colorPadding, colorPadding), 0, 1);
        c.b = Mathf.Clamp(c.b + Random.Range(-colorPadding, colorPadding), 0, 1);

        spriteRenderer.color = c;

        angle = Random.Range(0f, 360f);
    }
    
    // Update is called once per frame
    void Update() {
        angle += Time.deltaTime * speed;
        float angleRad = angle * Mathf.Deg2Rad;

        Vector3 position = transform.localPosition;

        position.x = Mathf.Cos(angleRad) * radius;
        position.z = Mathf.Sin(angleRad) * radius;

        transform.localPosition = position;

        // The depth test uses world position, and a world z above zero counts as behind. The layer
        // changes only from the opposite one, so a sprite that starts on neither layer keeps its
        // layer.
        position = transform.position;
        
        // Circular depth test. Stupid but works.
        if (position.z > 0 && spriteRenderer.sortingLayerID == FRONT_LAYER) {
            spriteRenderer.sortingLayerID = BACK_LAYER;
        } else if (position.z < 0 && spriteRenderer.sortingLayerID == BACK_LAYER) {
            spriteRenderer.sortingLayerID = FRONT_LAYER;
        }
    }

    public void SetSpeed(float speed) {
        this.speed = speed;
    }

    public void SetColor(Color color, float colorPadding) {
        averageColor = color;
        this.colorPadding = colorPadding;
    }
}
