/*
 * At Start, moves this object onto the surface of its parent's circle and turns it so its up
 * points away from the centre.
 */
using UnityEngine;

public class GolfHole : MonoBehaviour
{
	void Start ()
    {
        CircleCollider2D c = transform.parent.gameObject.GetComponent<CircleCollider2D>();
        float scaleConstant = transform.parent.localScale.x;

        // The world radius is the parent collider radius times the parent's x scale, so a radius
        // of 2 at scale 3 gives 6.
        float planetRadius = c.radius * scaleConstant;

        Vector3 awayFromTheCenter = (this.transform.position - transform.parent.position).normalized;
        float angle = Mathf.Atan2(awayFromTheCenter.y, awayFromTheCenter.x) * Mathf.Rad2Deg - 90;

        

        this.transform.position = transform.parent.position + (new Vector3(awayFromTheCenter.x, awayFromTheCenter.y, 0) * planetRadius);
        this.transform.eulerAngles = new Vector3(0, 0, angle);
    }
    
	void Update ()
    {
        
	}
}
