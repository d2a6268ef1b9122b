/*
 * Wraps a Rigidbody2D for bodies moved by GravManager, which holds the body registered from Start
 * until destruction or SetGravityEnabled(false). Collision and trigger callbacks keep lists of the
 * drag areas, flat gravities, gravity zones, planet holes and above-water areas the body overlaps.
 * From these lists, RecalcDrag and RecalcFlatGravity set drag and flat-gravity state, while the
 * hole and water counts switch the physics layer and the sorting layer. While grabbed is set,
 * sorting changes made on entry go to targetSortingLayer instead of the renderer. MvpForce carries
 * a magnitude, a zone and a point, and its none value is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GravBody : MonoBehaviour {

    [HideInInspector]
    public Rigidbody2D rigidBody;

    /// <summary>
    /// Used only when Awake has to add a rigidbody; an existing rigidbody keeps its own mass.
    /// </summary>
    public float gravBodyMass = 1;
    
    [HideInInspector]
    public float mass {
        get {
            return rigidBody.mass;
        }
        set {
            rigidBody.mass = value;
        }
    }

    [HideInInspector]
    public bool sleeping {
        get {
            return rigidBody.IsSleeping();
        }
    }

    [HideInInspector]
    public bool isOnFlatGravity = false;
    [HideInInspector]
    public bool wasOnFlatGravity = false;

    [HideInInspector]
    public FlatGravity lastFlatGravity;
    [HideInInspector]
    public float lastFlatGravityTime;

    /// <summary>
    /// aboveWaterCount and planetHoleCount count distinct objects, while their lists may hold an
    /// object once per overlapping collider.
    /// </summary>
    private int aboveWaterCount = 0;

    private int planetHoleCount = 0;

    private int waterLayerMask;

    private int atmosphereCount = 0;

    [HideInInspector]
    public bool isInCannon = false;

    [HideInInspector]
    public MvpForce mvpForce = MvpForce.none;

    /// <summary>
    /// The sorting layer restored when the body leaves its last above-water area or a cannon hole.
    /// </summary>
    private int originalSortingLayer;

    [HideInInspector]
    public SpriteRenderer spriteRenderer;

    [HideInInspector]
    public bool onGround = false;

    [HideInInspector]
    public float teleporterTime = 0;

    /// <summary>
    /// Receives the sorting changes made while grabbed, in place of the renderer.
    /// </summary>
    [HideInInspector]
    public int targetSortingLayer;

    [HideInInspector]
    public bool grabbed = false;

    public float groundDragModifier = 1;

    private LinkedList<DragArea> inDragAreas = new LinkedList<DragArea>();
    private LinkedList<GameObject> holes = new LinkedList<GameObject>();
    private LinkedList<GameObject> aboveWaters = new LinkedList<GameObject>();
    private LinkedList<GravZone> gravZones = new LinkedList<GravZone>();
    private LinkedList<FlatGravity> flatGravities = new LinkedList<FlatGravity>();

    public bool affectedByFlatGravity = true;

	void Awake () {
        if(spriteRenderer == null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        // Sprites left on the Default layer are moved to GravBody before that layer is saved as
        // the original.
        if(spriteRenderer.sortingLayerName == "Default") {
            spriteRenderer.sortingLayerName = "GravBody";
        }

        originalSortingLayer = spriteRenderer.sortingLayerID;

        waterLayerMask = 1 << Prefabs.WATER_TRIGGER_LAYER;

        // A body on neither grav-body layer is put on one. The hole count still holds its starting
        // zero here, so that is the plain grav-body layer.
        if (gameObject.layer != Prefabs.GRAV_BODY_LAYER && gameObject.layer != Prefabs.GRAV_BODY_OVER_HOLE_LAYER) {
            if (planetHoleCount == 0) {
                gameObject.layer = Prefabs.GRAV_BODY_LAYER;
            } else {
                gameObject.layer = Prefabs.GRAV_BODY_OVER_HOLE_LAYER;
            }
        }

        rigidBody = GetComponent<Rigidbody2D>();

        if (rigidBody == null) {
            rigidBody = gameObject.AddComponent<Rigidbody2D>();
            rigidBody.mass = gravBodyMass;
        }

        // A gravity scale of zero keeps Unity's built-in gravity off this body.
        rigidBody.gravityScale = 0;
    }
    
	void Start () {
        // Kinematic and static bodies are reported but still registered.
        if(rigidBody.bodyType == RigidbodyType2D.Kinematic) {
            Debug.LogError("Kinematic GravBody: " + gameObject.name);
        }else if(rigidBody.bodyType == RigidbodyType2D.Static) {
            Debug.LogError("Static GravBody:" + gameObject.name);
        }

        GravManager.Instance.RegisterBody(this);

        RecalcDrag();
    }

    void Update () {
	    
	}

    void FixedUpdate() {

    }

    public void SetVelocity(Vector2 velocity) {
        rigidBody.velocity = velocity;
    }

    public void AddForce(Vector2 force) {
        rigidBody.AddForce(force);
    }

    void OnDestroy() {
        GravManager.Instance.UnregisterBody(this);
    }

    void OnWater(WaterRotation water) {

        if (grabbed) {
            targetSortingLayer = SortingLayer.NameToID("BehindWater");
        } else {
            spriteRenderer.sortingLayerID = SortingLayer.NameToID("BehindWater");
        }
        

        GameObject waterParticlePrefab = Prefabs.Instance.WaterParticle;

        Vector3 position = rigidBody.position;
        // The splash starts one frame ahead of the body along its velocity.
        position += new Vector3(rigidBody.velocity.x, rigidBody.velocity.y, 0) * Time.deltaTime;

        // Splash speed grows with the square root of mass and is capped at 16: at speed 6, a mass
        // of 1 gives 6 and a mass of 4 gives 6 × 1.5 = 9.
        float speed = rigidBody.velocity.magnitude * (0.5f + Mathf.Sqrt(rigidBody.mass) * 0.5f);
        if(speed > 16) {
            speed = 16;
        }

        // The splash points away from mvpForce.position and its range is half the zone radius.
        // This expects mvpForce to carry a zone; its none value has a null zone.
        Vector3 positionDelta = gameObject.transform.position - mvpForce.position;
        float angle = Mathf.Atan2(positionDelta.y, positionDelta.x);

        float range = mvpForce.gravZone.radius / 2;

        // Fifty particles are launched from the same point, each with the splash colour of the
        // water that was hit.
        for (int i = 0; i < 50; i++) {

            GameObject waterParticleInstance = Instantiate(waterParticlePrefab, position, Quaternion.identity);
            WaterParticle waterParticle = waterParticleInstance.GetComponent<WaterParticle>();

            waterParticle.SetColor(water.GetSplashColor());
            waterParticle.Launch(mvpForce.position, angle, speed, range);
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        DragArea da = collision.gameObject.GetComponent<DragArea>();
        if (da) {
            // Duplicate contacts with one drag area are logged and not added again.
            if (inDragAreas.Contains(da)) {
                Debug.Log("already in drag area: " + da.name, gameObject);
            } else {
                inDragAreas.AddLast(da);
                RecalcDrag();
            }
        }

        if (affectedByFlatGravity) {
            FlatGravity fg = collision.gameObject.GetComponent<FlatGravity>();
            if (fg) {
                if (flatGravities.Contains(fg)) {
                    Debug.Log("already in drag area: " + fg.name);
                } else {
                    flatGravities.AddLast(fg);
                    RecalcFlatGravity();
                }
            }
        }
    }

    void OnCollisionExit2D(Collision2D collision) {
        DragArea da = collision.gameObject.GetComponent<DragArea>();
        if (da) {
            inDragAreas.Remove(da);
            RecalcDrag();
        }

        if (affectedByFlatGravity) {
            FlatGravity fg = collision.gameObject.GetComponent<FlatGravity>();
            if (fg) {
                flatGravities.Remove(fg);
                RecalcFlatGravity();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        GravZone gz = collision.gameObject.GetComponent<GravZone>();
        if (gz) {
            // Gravity zones are listed without a duplicate check, and each exit removes one entry.
            gravZones.AddLast(gz);
        }

        DragArea da = collision.gameObject.GetComponent<DragArea>();
        if (da) {
            if (inDragAreas.Contains(da)) {
                Debug.Log("already in drag area: " + da.name, gameObject);
            } else {
                // Atmosphere areas are counted on entry and counted down on exit.
                if (da.isAtmosphere) {
                    atmosphereCount++;
                }
                inDragAreas.AddLast(da);
                RecalcDrag();
            }
        }

        if (collision.gameObject.layer == Prefabs.PLANET_HOLE_TRIGGER_LAYER) {
            if(holes.Contains(collision.gameObject)) {
                Debug.Log("hole already in list");
                // Each further collider over the same hole is listed too, so the hole is left
                // only when the last of them exits.
                holes.AddLast(collision.gameObject);
            } else {
                // The first hole entered switches the body to the over-hole layer, or to its grab
                // variant when grabbed; later holes only raise the count.
                planetHoleCount++;

                if (planetHoleCount == 1) {
                    if(grabbed) {
                        gameObject.layer = Prefabs.GRAB_OVER_HOLE_LAYER;
                    } else {
                        gameObject.layer = Prefabs.GRAV_BODY_OVER_HOLE_LAYER;
                    }
                }

                holes.AddLast(collision.gameObject);
            }
        }

        // Entering water makes a splash; OnWater expects the trigger object to carry a
        // WaterRotation.
        if(collision.gameObject.layer == Prefabs.WATER_TRIGGER_LAYER) {
            OnWater(collision.gameObject.GetComponent<WaterRotation>());   
        }

        if (collision.gameObject.tag == "AboveWater") {
            if (aboveWaters.Contains(collision.gameObject)) {
                Debug.Log("abbove water already in list");
                aboveWaters.AddLast(collision.gameObject);
            } else {
                // Every new above-water area moves the sprite, or the grab target, behind the
                // water.
                aboveWaterCount++;

                if (aboveWaterCount > 0) {
                    if(grabbed) {
                        targetSortingLayer = SortingLayer.NameToID("BehindWater");
                    } else {
                        spriteRenderer.sortingLayerID = SortingLayer.NameToID("BehindWater");
                    }
                }

                aboveWaters.AddLast(collision.gameObject);
            }
        } else if (collision.gameObject.tag == "CannonHole") {
            GolfBall gb = gameObject.GetComponent<GolfBall>();
            Cannon cannon = collision.gameObject.GetComponent<CannonHole>().GetCannon();

            if(grabbed) {
                targetSortingLayer = SortingLayer.NameToID("InCannon");
            } else {
                spriteRenderer.sortingLayerID = SortingLayer.NameToID("InCannon");
            }
            

            isInCannon = true;

            // Any body entering a cannon hole is flagged and re-layered, but only golf balls
            // become cannon content.
            if (gb) {
                cannon.AddContent(this);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision) {
        GravZone gz = collision.gameObject.GetComponent<GravZone>();
        if(gz) {
            gravZones.Remove(gz);
        }

        DragArea da = collision.gameObject.GetComponent<DragArea>();
        if (da != null) {
            if (da.isAtmosphere) {
                atmosphereCount--;
            }
            inDragAreas.Remove(da);
            RecalcDrag();
        }
        
        // Example with two colliders on one hole: the entries leave the list holding the hole
        // twice and the count at one. The first exit removes one copy and keeps the count; the
        // second empties the list, drops the count to zero and restores the grab or grav-body
        // layer.
        if (collision.gameObject.layer == Prefabs.PLANET_HOLE_TRIGGER_LAYER && holes.Remove(collision.gameObject) && !holes.Contains(collision.gameObject)) {
            // Only the exit of a hole's last listed collider lowers the count.
            planetHoleCount--;

            if (planetHoleCount == 0) {
                if(grabbed) {
                    gameObject.layer = Prefabs.GRAB_LAYER;
                } else {
                    gameObject.layer = Prefabs.GRAV_BODY_LAYER;
                }
               
            }
        }

        // The same copy counting applies to above-water areas. On the last exit, the original
        // sorting layer is written to the renderer even while grabbed.
        if (collision.gameObject.tag == "AboveWater" && aboveWaters.Remove(collision.gameObject) && !aboveWaters.Contains(collision.gameObject)) {
            aboveWaterCount--;
            
            if (aboveWaterCount == 0) {
                spriteRenderer.sortingLayerID = originalSortingLayer;
            }
        } else if (collision.gameObject.tag == "CannonHole") {
            // Clearing isInCannon here lets GolfBall resume its updates.
            Cannon cannon = collision.gameObject.GetComponent<CannonHole>().GetCannon();
            cannon.RemoveContent(this);
            spriteRenderer.sortingLayerID = originalSortingLayer;
            isInCannon = false;
        }
    }

    void OnEnable() {

    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see later changes.
    /// </summary>
    public LinkedList<GravZone> GetGravZones() {
        return gravZones;
    }

    public void RecalcDrag() {
        if (!rigidBody) {
            Debug.LogWarning("no rigid body found: " + gameObject.name);
            return;
        }
        
        // Non-ground areas add up, but of the ground areas only the largest counts, scaled by
        // groundDragModifier. For example, air areas of 0.5 and 0.3 with ground areas of 2 and 4
        // at a modifier of 0.5 give 0.8 + 2 = 2.8, which is used for both linear and angular drag.
        float drag = 0;
        float groundDrag = 0;
        onGround = false;

        foreach (DragArea da in inDragAreas) {
            if (da.IsGround() == true) {
                onGround = true;
                // Ground contact without flat gravity clears the flag left by an earlier
                // flat-gravity surface.
                if (!isOnFlatGravity) {
                    wasOnFlatGravity = false;
                }
                if (da.drag > groundDrag) {
                    groundDrag = da.drag;
                }
            } else {
                drag += da.drag;
            }
        }
        
        drag += groundDrag * groundDragModifier;

        rigidBody.drag = drag;
        rigidBody.angularDrag = drag;
    }

    public void RecalcFlatGravity() {
        
        if (flatGravities.Count == 0) {
            isOnFlatGravity = false;
        } else {
            // The earliest listed surface wins. After the body leaves all of them, lastFlatGravity
            // and wasOnFlatGravity keep their values until RecalcDrag sees plain ground.
            lastFlatGravity = flatGravities.First.Value;
            isOnFlatGravity = true;
            wasOnFlatGravity = true;
        }
    }

    public FlatGravity GetFlatGravity() {
        // Only valid while at least one flat gravity is listed; on an empty list First is null.
        return flatGravities.First.Value;
    }

    /// <summary>
    /// Makes the same GravManager calls as Start and OnDestroy.
    /// </summary>
    public void SetGravityEnabled(bool enabled) {
        if (enabled) {
            GravManager.Instance.RegisterBody(this);
        } else {
            GravManager.Instance.UnregisterBody(this);
        }
    }

}

public struct MvpForce {

    public float magnitude;

    public GravZone gravZone;

    public Vector3 position;

    public MvpForce(float magnitude, GravZone gravZone, Vector3 position) {
        this.magnitude = magnitude;
        this.gravZone = gravZone;
        this.position = position;
    }

    /// <summary>
    /// The empty force: zero magnitude, no zone and the origin as its point.
    /// </summary>
    public static MvpForce none = new MvpForce(0, null, Vector3.zero);
}
