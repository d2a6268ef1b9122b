using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that pulls every registered GravBody each physics step, by the rules that
/// TrajectoryProjector simulates, and records each body's strongest pull in its mvpForce.
/// </summary>
public class GravManager : MonoBehaviour {

    public static GravManager Instance;

    private LinkedList<GravZone> gravZones = new LinkedList<GravZone>();
    private LinkedList<GravBody> gravBodies = new LinkedList<GravBody>();

    void Awake() {
        Instance = this;
    }

    public void RegisterZone(GravZone zone) {
        gravZones.AddLast(zone);
    }

    public LinkedList<GravZone> GetAllGravZones() {
        return gravZones;
    }

    public void RegisterBody(GravBody body) {
        if (!gravBodies.Contains(body)) {
            gravBodies.AddLast(body);
        }
    }

    public void UnregisterBody(GravBody body) {
        gravBodies.Remove(body);
    }

    void FixedUpdate() {
        foreach (GravBody body in gravBodies) {
            if (body.isActiveAndEnabled) {
                Pull(body);
            }
        }
    }

    /// <summary>
    /// Inside any zone only those zones pull, with their constant acceleration; outside all zones
    /// every zone pulls with mass / distance^4. Each pull's acceleration is capped at 100.
    /// </summary>
    private void Pull(GravBody body) {
        LinkedList<GravZone> zones = body.GetGravZones();
        bool inside = zones.Count > 0;
        if (!inside) {
            zones = gravZones;
        }

        Vector2 sum = Vector2.zero;
        MvpForce strongest = MvpForce.none;
        Vector3 p0 = body.rigidBody.position;
        foreach (GravZone zone in zones) {
            Vector3 p1 = zone.transform.position;
            float dist = Vector3.Distance(p0, p1);

            float force;
            if (inside) {
                force = body.mass * zone.acceleration;
            } else {
                force = body.mass * zone.mass / (dist * dist * dist * dist);
            }
            if (force / body.mass > 100) {
                force = body.mass * 100;
            }

            Vector3 d = (p1 - p0).normalized;
            sum += new Vector2(d.x, d.y) * force;

            if (force > strongest.magnitude || strongest.gravZone == null) {
                strongest = new MvpForce(force, zone, p1);
            }
        }

        if (body.isOnFlatGravity) {
            FlatGravity flat = body.GetFlatGravity();
            sum = flat.GetDirection() * body.mass * flat.acceleration;
        }

        body.mvpForce = strongest;
        body.AddForce(sum);
    }
}
