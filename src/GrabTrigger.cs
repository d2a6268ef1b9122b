/*
 * Follows its Grabbable each physics step, copying its x, y, rotation and world scale while
 * keeping its own z. Mouse presses and releases on its collider are passed on to that Grabbable's
 * drag start and drag end.
 */
using UnityEngine;

public class GrabTrigger: MonoBehaviour
{
    public Grabbable grabbable;

    private void Awake()
    {
        // The UI layer keeps the trigger out of the layers that Grabbable's box casts test.
        gameObject.layer = LayerMask.NameToLayer("UI");
    }

    private void Start()
    {
        transform.position = new Vector3(grabbable.transform.position.x, grabbable.transform.position.y, transform.position.z);
        transform.rotation = grabbable.transform.rotation;
        transform.localScale = grabbable.transform.lossyScale;
    }

    private void FixedUpdate()
    {
        transform.position = new Vector3(grabbable.transform.position.x, grabbable.transform.position.y, transform.position.z);
        transform.rotation = grabbable.transform.rotation;
        transform.localScale = grabbable.transform.lossyScale;
    }

    private void OnMouseDown()
    {
        grabbable.OnDragStart();
    }

    private void OnMouseUp()
    {
        grabbable.OnDragEnd();
    }
}
