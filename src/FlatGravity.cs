/*
 * Finds the planet that owns this object at Start, copies that planet's acceleration, and reports
 * the unit direction from this object toward the planet's centre.
 */
using UnityEngine;

public class FlatGravity : MonoBehaviour {
    public GeneratedPlanet planet;

    [HideInInspector]
    public float acceleration;

	private void Start () {
        planet = PlanetObject.GetPlanet(transform);
        // When no planet is found, only a warning is logged and acceleration keeps its default of
        // zero.
        if (!planet) {
            Debug.LogWarning("FLAT GRAVITY: No planet found: " + gameObject.name, gameObject);
        } else {
            acceleration = planet.acceleration;
        }
	}

    public Vector3 GetDirection() {
        return (planet.transform.position - transform.position).normalized;
    }

	private void Update () {
	}
}
