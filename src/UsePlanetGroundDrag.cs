/*
 * Copies the drag value of the owning planet's ground area onto this object as a new ground drag
 * area.
 */
using UnityEngine;

public class UsePlanetGroundDrag : MonoBehaviour {
    public GeneratedPlanet planet;

	private void Start () {
        planet = PlanetObject.GetPlanet(transform);
        if (planet) {
            // In GeneratedPlanet, only the ground area is added to the planet object itself, while
            // the atmosphere area sits on a child. If this Start runs before the planet's, no area
            // exists yet and the warning is logged.
            DragArea dragArea = planet.GetComponent<DragArea>();
            if (dragArea) {
                DragArea da = gameObject.AddComponent<DragArea>();
                da.isGround = true;
                da.drag = dragArea.drag;
            } else {
                Debug.LogWarning("PLANET HOLE: No ground drag found: " + gameObject.name);
            }
        } else {
            Debug.LogWarning("PLANET HOLE: No planet found: " + gameObject.name);
        }
    }
	
	private void Update () {
	
	}
}
