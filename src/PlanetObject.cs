/*
 * Sets up an object on a planet once at Start, optionally copying the planet's ground drag or
 * adding FlatGravity, and then disables itself so Update no longer runs.
 */
using UnityEngine;

public class PlanetObject : MonoBehaviour
{
    public bool groundDrag = false;
    public bool flatGravity = false;

	void Start ()
    {
        if (groundDrag)
        {
            UsePlanetGroundDrag();
        }

        if (flatGravity)
        {
            gameObject.AddComponent<FlatGravity>();
        }

        this.enabled = false;
    }

    /// <summary>
    /// Checks the parent first and then the grandparent for a GeneratedPlanet, returning null if
    /// neither has one.
    /// </summary>
    public static GeneratedPlanet GetPlanet(Transform transform)
    {
        GeneratedPlanet planet = null;

        if (!planet)
        {
            planet = transform.parent.GetComponent<GeneratedPlanet>();
        }

        if (!planet)
        {
            planet = transform.parent.parent.GetComponent<GeneratedPlanet>();
        }

        return planet;
    }

    public void UsePlanetGroundDrag()
    {
        GeneratedPlanet planet = GetPlanet(transform);

        if (planet)
        {
            DragArea planetGroundDrag = planet.GetComponent<DragArea>();

            if (planetGroundDrag)
            {
                // The new area is marked as ground and copies the planet's drag value, so the
                // object drags the same as the planet's ground.
                DragArea drag = gameObject.AddComponent<DragArea>();
                drag.isGround = true;
                drag.drag = planetGroundDrag.drag;
            }
            else
            {
                // Each warning includes the object's name, so the misconfigured object can be
                // found in the scene.
                Debug.LogWarning("PLANET HOLE: No ground drag found: " + gameObject.name);
            }
        }
        else
        {
            Debug.LogWarning("PLANET HOLE: No planet found: " + gameObject.name);
        }
    }

    void Update ()
    {

    }
}
