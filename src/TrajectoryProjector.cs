/*
 * Predicts a golf ball's path and draws it with pooled bullet sprites. Awake builds the pool, the
 * layer mask and the cast radius, so it must run before Project. Project copies the ball's state
 * and steps it forward with the physics time step. At each step it circle-casts to find gravity
 * zones and drag areas, and it places a bullet every bulletSpacing steps. The other methods treat
 * the active bullets as a prefix of the pool that Project fills from index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrajectoryProjector : MonoBehaviour {



    /// <summary>
    /// The first instance to run Awake becomes the singleton. Any other destroys its own
    /// GameObject.
    /// </summary>
    private static TrajectoryProjector _instance;
    public static TrajectoryProjector Instance {
        get {
            return _instance;
        }
    }

    public static int MAX_PROJECTION_BULLETS = 128;
    private List<ProjectionBullet> projectionBullets = new List<ProjectionBullet>();
    private GameObject projectionBulletsParent;

    private int projectionLayerMask;
    /// <summary>
    /// The ball's collider radius times its x scale, so each cast covers the ball's footprint.
    /// </summary>
    private float projectionCastRadius;

    private Vector3 defaultBulletScale = new Vector3(0.55f, 0.55f, 1);
    /// <summary>
    /// Bullet k is scaled to 0.55 - (0.1 / numBullets) × k, times bulletScale. With 8 bullets the
    /// last is 0.4625, and z stays at 1.
    /// </summary>
    private Vector3 defaultBulletScaleDown = new Vector3(0.1f, 0.1f, 0);

    [HideInInspector]
    public int numBullets = 8;
    [HideInInspector]
    public int bulletSpacing = 8;
    [HideInInspector]
    public float bulletScale = 1;
    [HideInInspector]
    public float debugLineDuration = 0.015f;



    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
        } else {
            _instance = this;
        }

        // SetUpProjectionLayerMask
        projectionLayerMask |= 1 << Prefabs.PLANET_LAYER;
        projectionLayerMask |= 1 << Prefabs.PLANET_OBJECT_LAYER;
        projectionLayerMask |= 1 << Prefabs.PLANET_HOLE_LAYER;
        projectionLayerMask |= 1 << Prefabs.PLANET_HOLE_TRIGGER_LAYER;
        projectionLayerMask |= 1 << Prefabs.ATMOSPHERE_LAYER;
        projectionLayerMask |= 1 << Prefabs.DRAG_AREA_LAYER;
        projectionLayerMask |= 1 << Prefabs.GRAV_ZONE_LAYER;

        // SetUpProjectionBullets
        GameObject bulletPrefab = Prefabs.Instance.ProjectionBullet;
        projectionBulletsParent = new GameObject("ProjectionBulletsParent");
        for (int xx = 0; xx < MAX_PROJECTION_BULLETS; ++xx) {
            GameObject go = Instantiate(bulletPrefab);
            go.SetActive(false);
            projectionBullets.Add(go.GetComponent<ProjectionBullet>());
            go.transform.SetParent(projectionBulletsParent.transform);
        }

        GameObject golfBallPrefab = Prefabs.Instance.GolfBall;
        projectionCastRadius = golfBallPrefab.GetComponent<CircleCollider2D>().radius * golfBallPrefab.transform.localScale.x;
    }

    /// <summary>
    /// This overload does not use duration. It launches from the rigidbody's current position.
    /// </summary>
    public void Project(GravBody gravBody, float launchAngle, float launchMagnitude, float duration = 0.015f) {
        Project(gravBody, launchAngle, launchMagnitude, gravBody.rigidBody.position);
    }

	public void Project(GravBody gravBody, float launchAngle, float launchMagnitude, Vector3 launchPosition) {
        // setup start position / velocities / angles
        Vector3 pos = launchPosition;
        float angle = launchAngle * Mathf.Deg2Rad; // 0 --> 359 to radians
        Vector3 dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);

        // first position / velocity
        LinkedList<GravZone> _gravZones = new LinkedList<GravZone>();
        Vector2 v = new Vector2(dir.x, dir.y) * launchMagnitude;
        Vector2 sim = new Vector2(pos.x, pos.y); // sim position
        Vector2 target = sim;

        // itterate
        float time = Time.fixedDeltaTime;
        int bulletSpawnCount = 0;
        // The step count is spacing times bullet count, for example 8 × 8 = 64. Debug builds run
        // 1000 steps, but still place at most numBullets bullets.
        int MAX = bulletSpacing * numBullets;
        if (Debug.isDebugBuild) {
            MAX = 1000;
        }

        bool bulletsOverPlanetFix = false;
        int bulletsOverPlanetFixCount = 0;

        Vector2 previousSim = sim;
        // The first bullet's start angle points back along the launch direction, matching the
        // backward-pointing angles computed for later bullets.
        float previousSimAngle = launchAngle + 180;
        for (int i = 0; i < MAX; ++i) {
            float drag = 0;

            // project force from gravity
            LinkedList<GravZone> zones;
            bool computeForce = true;
            if (_gravZones.Count > 0) {
                _gravZones.Clear();
            }

            RaycastHit2D[] hits = Physics2D.CircleCastAll(sim, projectionCastRadius, Vector2.zero, 0, projectionLayerMask);
            bool hasPlanet = false;
            bool hasHoleTrigger = false;
            bool hasHole = false;
            foreach (RaycastHit2D hit in hits) {
                // if detects we are starting to hit a planet, we need to start using the planet trigger to estimate the flight path to itteration converges better
                if (i > 5) {
                    if (hit.collider.gameObject.layer == Prefabs.PLANET_LAYER) {
                        hasPlanet = true;
                    } else if (hit.collider.gameObject.layer == Prefabs.PLANET_HOLE_LAYER) {
                        hasHole = true;
                    } else if (hit.collider.gameObject.layer == Prefabs.PLANET_HOLE_TRIGGER_LAYER) {
                        hasHoleTrigger = true;
                    }
                }
                // Drag is summed over every non-ground area hit in this step. Ground drag is never
                // added.
                GravZone gr = hit.collider.gameObject.GetComponent<GravZone>();
                if (gr) {
                    _gravZones.AddLast(gr);
                }
                DragArea dr = hit.collider.gameObject.GetComponent<DragArea>();
                if (dr) {
                    if (!dr.IsGround()) {
                        drag += dr.drag;
                    }
                }
            }

            // make sure "bullets under planet fix" isn't enabled if coming out of hole
            // also check to make sure it doesnt mis detection by only disabling after X iterrations
            if (hasHole) {
                // Once set, the fix is never cleared. The projection stops after the second bullet
                // placed while it is on: the counter reads 0 at the first and 1 at the second.
                bulletsOverPlanetFix = true;
            } else if (hasPlanet && !hasHoleTrigger) {
                bulletsOverPlanetFix = true;
            }


            if (i < 2) {
                // In the first two steps, the ball's own rigidbody drag replaces any area drag.
                drag = gravBody.GetComponent<Rigidbody2D>().drag;
            }

            // Inside any zone, only the overlapping zones pull, each with its constant
            // acceleration. Outside, every zone pulls with zone.mass divided by distance to the
            // fourth power. For example, a zone of mass 6250 at distance 10 gives 0.625.
            if (_gravZones.Count > 0) {
                computeForce = false;
                zones = _gravZones;
            } else {
                zones = GravManager.Instance.GetAllGravZones();
            }
            Vector2 rd = Vector2.zero;
            foreach (var zone in zones) {
                Vector3 p0 = sim;
                Vector3 p1 = zone.transform.position;
                float dist = Vector3.Distance(p0, p1);

                float force;
                if (computeForce) {
                    force = 1 * gravBody.mass * zone.mass / (dist * dist * dist * dist);
                } else {
                    force = gravBody.mass * zone.acceleration;
                }

                // direction
                Vector3 d = p1 - p0;

                // normalise // get direction vector from b to a
                d.Normalize();

                float accel = force / gravBody.mass;
                // Each zone's force is capped so that its acceleration does not exceed 100.
                if (accel > 100) {
                    force = gravBody.mass * 100;
                }

                rd += new Vector2(d.x, d.y) * force;
            }
            // Velocity is updated before position, and the position step uses the new velocity.
            v += rd / gravBody.mass * time;

            // adjust velocity with drag equation (Q = v^2)
            // Q = Q * (1-C*v)   or    Q -= Q*C*v     where C is drag coefficient : http://en.wikipedia.org/wiki/Drag_%28physics%29
            v *= (1 - time * drag);

            // move sim position
            sim += v * time;

            // DRAW
            if (Debug.isDebugBuild) {
                Debug.DrawLine(target, sim, computeForce ? Color.yellow : Color.green, debugLineDuration, false);
            }

            // spawn bullets
            if (bulletSpawnCount < numBullets && i != 0 && i % bulletSpacing == 0) {
                ProjectionBullet bullet = projectionBullets[bulletSpawnCount];
                bullet.transform.position = previousSim;
                bullet.gameObject.SetActive(true);
                
                bullet.MakeStyle(computeForce, v.magnitude);
                bullet.startPosition = previousSim;
                bullet.targetPosition = sim;

                Vector3 diff = previousSim - sim;
                bullet.targetAngle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                bullet.startAngle = previousSimAngle;

                bullet.transform.localScale = (defaultBulletScale - defaultBulletScaleDown / numBullets * bulletSpawnCount) * bulletScale;

                previousSim = sim;
                previousSimAngle = bullet.targetAngle;

                bulletSpawnCount++;

                if (bulletsOverPlanetFix) {
                    if(bulletsOverPlanetFixCount++ >= 1) {
                        break;
                    }
                }
            }

            target = sim;
        }

        // Set Bullets Alpha
        for (int xx = 0; xx < bulletSpawnCount; ++xx) {
            projectionBullets[xx].SetAlpha(1f - xx * (1f / bulletSpawnCount));
        }
        // HIDE unneeded projectionBullets
        for (; bulletSpawnCount < projectionBullets.Count; ++bulletSpawnCount) {
            if (projectionBullets[bulletSpawnCount].gameObject.activeSelf) {
                projectionBullets[bulletSpawnCount].gameObject.SetActive(false);
            } else {
                break; // already hidden
            }
        }
    }

    public void HideProjection() {
        for (int xx = 0; xx < projectionBullets.Count; ++xx) {
            if (projectionBullets[xx].gameObject.activeSelf) {
                projectionBullets[xx].gameObject.SetActive(false);
            } else {
                break; // already hidden
            }
        }
    }

    public void SetFirstBulletBehind(bool t) {
        if (t) {
            // Only bullet 0 changes sorting layer, which lets it draw on a different layer from
            // the others.
            projectionBullets[0].GetComponent<SpriteRenderer>().sortingLayerName = "ProjectionBulletBehind";
        } else {
            projectionBullets[0].GetComponent<SpriteRenderer>().sortingLayerName = "ProjectionBullet";
        }
    }

    /// <summary>
    /// The box grows around the active bullets' positions, stopping at the first inactive one. The
    /// extreme start values let the first bullet set all four edges.
    /// </summary>
    public Rect GetTrajectoryBounds() {
        Rect r = new Rect();
        r.xMin = float.MaxValue;
        r.xMax = float.MinValue;
        r.yMin = float.MaxValue;
        r.yMax = float.MinValue;
        float x, y;
        foreach (ProjectionBullet pb in projectionBullets) {
            if (!pb.isActiveAndEnabled) {
                break;
            }
            x = pb.transform.position.x;
            y = pb.transform.position.y;
            if (x < r.xMin) {
                r.xMin = x;
            }
            if (x > r.xMax) {
                r.xMax = x;
            }
            if (y < r.yMin) {
                r.yMin = y;
            }
            if (y > r.yMax) {
                r.yMax = y;
            }
        }

        return r;
    }

    public void UpdateProjectionArrowsSize() {
        foreach (ProjectionBullet pb in projectionBullets) {
            if (!pb.isActiveAndEnabled) {
                break;
            }

            // The pool index gives the same shrink Project used, so sizes stay consistent after
            // bulletScale or numBullets changes.
            int i = projectionBullets.IndexOf(pb);
            pb.transform.localScale = (defaultBulletScale - defaultBulletScaleDown / numBullets * i) * bulletScale;
        }
    }
}
