/*
 * Gives a 2D collider region a drag value and keeps each started instance in a shared static list,
 * so other code can scan every area or test one against a collider. Start registers the area and
 * picks its physics layer from the flags. OnDestroy removes it from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragArea : MonoBehaviour {
    private static LinkedList<DragArea> allDragAreas = new LinkedList<DragArea>();
    private Collider2D areaCollider;

    public float drag = 0.5f;
    public bool isGround = true;

    public bool isAtmosphere = false;
    public bool isPlanetGround = false;

    private void Start () {
        areaCollider = GetComponent<Collider2D>();
        allDragAreas.AddLast(this);
        // The flags are checked in priority order: atmosphere wins over planet ground, and a plain
        // ground area keeps the layer it already has.
        if (isAtmosphere) {
            // if has atmosphere mark it as atmosphere
            // mainly used for calculating flightpath bullet projection
            gameObject.layer = Prefabs.ATMOSPHERE_LAYER;
        } else if (isPlanetGround) {
            gameObject.layer = Prefabs.PLANET_LAYER;
        } else if (!isGround) {
            gameObject.layer = Prefabs.DRAG_AREA_LAYER;
        }
    }

    private void Update () {
    }

    public bool IsGround() {
        return isGround;
    }

    public static LinkedList<DragArea> GetAllDragAreas() {
        return allDragAreas;
    }

    void OnDestroy() {
        allDragAreas.Remove(this);
    }

    public bool Intersects(Collider2D other) {
        return areaCollider.IsTouching(other);
    }
}
