using UnityEngine;

/// <summary>
/// One pooled dot of the trajectory preview. While shown it glides along its segment of the path,
/// from startPosition to targetPosition, turning from startAngle to targetAngle, and starts again.
/// </summary>
public class ProjectionBullet : MonoBehaviour {

    [HideInInspector]
    public Vector3 startPosition;
    [HideInInspector]
    public Vector3 targetPosition;
    [HideInInspector]
    public float startAngle;
    [HideInInspector]
    public float targetAngle;

    // The colours the debug line uses: free flight, and flight inside a zone.
    public Color freeFlightColor = Color.yellow;
    public Color zoneFlightColor = Color.green;

    private float moveTime = 0;
    private float moveSeconds = 0.5f;

    private SpriteRenderer spriteRenderer;

    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnEnable() {
        moveTime = 0;
    }

    void Update() {
        moveTime += Time.deltaTime / moveSeconds;
        if (moveTime >= 1) {
            moveTime -= 1;
        }

        Vector3 position = Vector3.Lerp(startPosition, targetPosition, moveTime);
        position.z = transform.position.z;
        transform.position = position;
        transform.eulerAngles = new Vector3(0, 0, startAngle + Mathf.DeltaAngle(startAngle, targetAngle) * moveTime);
    }

    /// <summary>
    /// computeForce is true in free flight, where every zone pulls; false inside a zone.
    /// </summary>
    public void MakeStyle(bool computeForce, float speed) {
        Color c = computeForce ? freeFlightColor : zoneFlightColor;
        c.a = spriteRenderer.color.a;
        spriteRenderer.color = c;
    }

    public void SetAlpha(float a) {
        Color c = spriteRenderer.color;
        c.a = a;
        spriteRenderer.color = c;
    }
}
