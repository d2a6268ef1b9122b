/*
 * Spawns numRays copies of the ray prefab evenly around the parent planet, just inside its
 * collider radius, each turned to face outward, then spins the whole ring from a random start at
 * rotation degrees per second.
 */
using UnityEngine;

public class GodRaySystem: MonoBehaviour
{
    public GameObject godRayPrefab;
    private GeneratedPlanet planet;
    public int numRays = 5;
    public float rotation = -0.4f;

    void Start()
    {
        planet = transform.parent.GetComponent<GeneratedPlanet>();
        transform.position = planet.transform.position;

        float r = planet.GetComponent<CircleCollider2D>().radius - 2;
        // Angular step in radians; with numRays 5 this is 2π/5, about 1.257, so the rays sit 72
        // degrees apart.
        float a = (Mathf.PI * 2) / numRays;
        for (int i = 0; i < numRays; i++)
        {
            float angle = a * i;
            GameObject go = Instantiate(godRayPrefab);
            go.transform.parent = transform;
            go.transform.localPosition = new Vector3(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r , 0);
            go.transform.localEulerAngles = new Vector3(0, 0, angle * Mathf.Rad2Deg - 90);
            go.transform.localScale = new Vector3(2, 2, 1);
        }
        transform.Rotate(0, 0, Random.Range(0f, 360f));
    }

    void Update()
    {
        transform.Rotate(0, 0, rotation * Time.deltaTime);
    }
}
