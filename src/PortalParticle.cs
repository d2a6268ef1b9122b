/*
 * Plays a spinning pop effect. It starts at 70% of targetSize, grows to full size, then shrinks
 * and destroys itself once its x scale is 0.4 or less, turning 360 degrees per second the whole
 * time.
 */
using UnityEngine;

public class PortalParticle : MonoBehaviour
{
    private int mode;
    private float lifeTime = 1;
    private Vector3 targetSize = new Vector3(1, 1, 1);
    private float growSpeed = 3.5f;
    private float shrinkSpeed = 3.5f;

    private Vector3 rotation = new Vector3(0, 0, 360);

    private void Start()
    {
        transform.localScale = targetSize * 0.7f;
        transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
    }

    private void Update()
    {
        // MoveTowards limits the step on the whole vector, so with equal x, y and z each axis
        // changes at 3.5/√3, about 2 per second.
        if (mode == 0)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, targetSize, Time.deltaTime * growSpeed);
            if (transform.localScale.x >= targetSize.x)
            {
                mode = 1;
            }
        }
        else if (mode == 1)
        {
            if (transform.localScale.x > 0.4f)
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, Time.deltaTime * shrinkSpeed);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        transform.eulerAngles += rotation * Time.deltaTime;
    }
}
