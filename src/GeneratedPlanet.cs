/*
 * Sets up a generated planet at Start. It trims the atmosphere collider, can place a golf hole on
 * the rim, adds a gravity zone to the atmosphere, and derives a mass when none is given. It then
 * adds drag areas to the atmosphere and to the ground. The zone must exist before the mass is
 * derived, because the radius used comes from the zone's collider. planetEdtiorSettings must be
 * assigned before Start whenever spawnHole is true.
 */
using UnityEngine;

public class GeneratedPlanet : MonoBehaviour {
    public float mass;
    private GameObject golfHolePrefab;
    public bool spawnHole = true;

    public float atmosphereDrag = 0.25f;
    public float groundDrag = 1.5f;

    public float acceleration = 10;

    [HideInInspector]
    public PlanetEditorSettings planetEdtiorSettings;

    void Start() {
        GameObject atmosphereGO = transform.Find("Atmosphere").gameObject;
        // The atmosphere radius shrinks by 9 times the planet's x scale. For example, a scale of 2
        // takes 18 off the radius.
        atmosphereGO.GetComponent<CircleCollider2D>().radius -= 9 * transform.localScale.x; // thusly surface temsion can operate without interferance
        if (spawnHole) {
            SpawnHole();
        }

        GravZone gz = atmosphereGO.AddComponent<GravZone>();
        gz.acceleration = acceleration;
        gz.isAtmosphere = true;
        // A zero mass is replaced by acceleration times r to the fourth power. TrajectoryProjector
        // divides zone mass by distance to the fourth power, so the pull at the atmosphere edge
        // equals acceleration. For example, a = 10 and r = 5 gives mass 6250, and at distance 5
        // that is 6250 / 625 = 10.
        if (mass == 0) {
            // WHAT WE WANT : f = G((m1*m2)/r*r);
            float r = transform.localScale.x * gz.gameObject.transform.localScale.x * gz.GetComponent<CircleCollider2D>().radius;
            float a = acceleration;
            // ratio we need to specify because the planet size if off
            mass = a * r * r * r * r;
        }

        gz.mass = mass;

        // The atmosphere area is marked non-ground, so the trajectory projection adds its drag.
        // Ground areas are skipped there.
        if (atmosphereDrag > 0) {
            DragArea datmo = atmosphereGO.AddComponent<DragArea>();
            datmo.isGround = false;
            datmo.isAtmosphere = true;
            datmo.drag = atmosphereDrag;
        }
        // The ground area goes on the planet object itself, where UsePlanetGroundDrag looks for
        // it.
        if (groundDrag > 0) {
            DragArea dsurf = gameObject.AddComponent<DragArea>();
            dsurf.isGround = true;
            dsurf.isPlanetGround = true;
            dsurf.drag = groundDrag;
        }
    }

    void Update() {
    }

    /// <summary>
    /// Picks random angles on the planet rim and circle-casts a radius of 2 at each one. It accepts
    /// the first spot where nothing but golf-hole objects overlap. At most 16 candidates can be
    /// accepted: on the 17th pass the counter check breaks before spawning.
    /// </summary>
    public void SpawnHole() {
        float planetRadius = transform.localScale.x * GetComponent<CircleCollider2D>().radius;

        bool locFound = false;
        int whileCount = 0;


        while (!locFound) {
            
            // get random position on planet
            float angle = Random.Range(0f, 360f);
            float platx = Mathf.Cos(angle * Mathf.Deg2Rad) * planetRadius;
            float platy = Mathf.Sin(angle * Mathf.Deg2Rad) * planetRadius;
            Vector3 testPosition = transform.position + new Vector3(platx, platy, 0);


            RaycastHit2D[] hits = Physics2D.CircleCastAll(testPosition, 2, Vector2.zero, 0, 
                (1 << Prefabs.PLANET_HOLE_LAYER) | (1 << Prefabs.PLANET_HOLE_TRIGGER_LAYER) | (1 << Prefabs.GRAV_BODY_LAYER) | (1 << Prefabs.GRAV_BODY_OVER_HOLE_LAYER) | (1 << Prefabs.PLANET_OBJECT_LAYER));
            bool canSpawn = true;
            foreach (RaycastHit2D hit in hits) {
                Transform t = hit.collider.gameObject.transform;
                Transform parent = t.parent;
                // Colliders tagged GolfHole, or children of such an object, do not block a spot.
                if (t.gameObject.tag == "GolfHole" || (parent != null && parent.gameObject.tag == "GolfHole")) {
                    continue;
                }
                canSpawn = false;
                break;
            }

            if (whileCount++ > 15) {
                // failed to find place to spawn, do not spawn
                break;
            }
            if (canSpawn) {
                // get user specified size prefab
                if (planetEdtiorSettings.size == "1024") {
                    golfHolePrefab = Prefabs.Instance.GolfHole_1024;
                } else if (planetEdtiorSettings.size == "2048") {
                    golfHolePrefab = Prefabs.Instance.GolfHole_2048;
                } else if (planetEdtiorSettings.size == "2048_150") {
                    golfHolePrefab = Prefabs.Instance.GolfHole_2048_150;
                } else {
                    Debug.LogError("Unknown Planet Size");
                    break;
                }

                // create it
                GameObject hole = Instantiate(golfHolePrefab);
                hole.transform.parent = transform;
                hole.transform.position = testPosition;
                Vector3 ey = hole.transform.eulerAngles;
                // A z rotation of angle minus 90 turns the hole's local up axis to point outward
                // along the radius at that angle.
                ey.z = angle - 90;
                hole.transform.eulerAngles = ey;

                // done
                locFound = true;
            }
        }
    }
}
