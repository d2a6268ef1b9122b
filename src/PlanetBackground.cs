/*
 * Scales a planet's child down as the main camera moves away from the planet in x and y: scale is
 * 1 - distance × distanceScale, so 20 units at 0.01 gives 0.8.
 */
using UnityEngine;

public class PlanetBackground: MonoBehaviour
{
    public float angleScale = 0.2f;
    public float distanceScale = 0.01f;
    private Transform planet;

    void Start()
    {
        planet = transform.parent;
    }

    void Update()
    {
        Vector3 camPos = Camera.main.transform.position;
        camPos.z = planet.position.z;
        float dist = Vector3.Distance(planet.position, camPos);
        float scale = 1 - dist * distanceScale;
        transform.localScale = new Vector3(scale, scale, 1);
    }
}
