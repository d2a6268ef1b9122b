/*
 * Registers a circular gravity zone with GravManager on Start and gives it a random light debug
 * colour, with each channel between 0.6 and 1. It also moves the zone to the atmosphere layer or
 * the grav-zone layer according to isAtmosphere.
 */
using UnityEngine;
using System;

public class GravZone : MonoBehaviour {

    [HideInInspector]
    public Color debugLineColor;

    public float mass;

    public float acceleration;

    public bool isAtmosphere;

    private CircleCollider2D zoneCollider;
    
    /// <summary>
    /// Read from the collider cached in Start, so radius and Intersects work only after Start.
    /// </summary>
    public float radius {
        get {
            return zoneCollider.radius;
        }
    }

    // Use this for initialization
    void Start () {
        GravManager.Instance.RegisterZone(this);
        debugLineColor = new Color(UnityEngine.Random.Range(0.6f, 1), UnityEngine.Random.Range(0.6f, 1), UnityEngine.Random.Range(0.6f, 1f));

        zoneCollider = GetComponent<CircleCollider2D>();

        if (isAtmosphere) {
            gameObject.layer = Prefabs.ATMOSPHERE_LAYER;
        }else {
            gameObject.layer = Prefabs.GRAV_ZONE_LAYER;
        }
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    public bool Intersects(Collider2D other) {
        return zoneCollider.IsTouching(other);
    }
}
