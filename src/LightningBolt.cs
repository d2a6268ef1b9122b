/*
 * Animates a single lightning sprite. Start picks a random mirroring and lifetime, then sizes the
 * bolt from a ray cast to the first solid collider below it. Update grows and fades the bolt in
 * until the lifetime runs out, then fades it out and destroys it, sometimes ending its cloud's
 * storm.
 */
using UnityEngine;

public class LightningBolt: MonoBehaviour
{
    private static Color defaultColor = new Color(255, 242/255f, 83/255f, 0);

    private SpriteRenderer spriteRenderer;
    private float timeout;
    private float goalScale;
    private bool grounded;
    private int mask;
    [HideInInspector]
    public Cloud cloud;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = defaultColor;
        if(Random.Range(0, 2) == 0)
        {
            spriteRenderer.flipX = true;
        }
        // Lifetime of 1 to 1.5 seconds before the fade-out starts.
        timeout = Random.Range(1, 1.5f);
        goalScale = transform.localScale.x;
        transform.localScale = new Vector3(0, 0, 1);
        // Target scale used when the ray hits no solid collider.
        goalScale = 1f;
        bool isHole = false;
        // The ray runs along the bolt's own down direction; Physics2D.RaycastAll returns hits
        // nearest first.
        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector3(transform.position.x, transform.position.y) , transform.rotation * Vector3.down);
        foreach(RaycastHit2D h in hits)
        {
            if (!h.collider.isTrigger)
            {
                // Once a planet-hole trigger has been crossed, planet colliders are skipped, so
                // the bolt reaches through the hole to the next solid hit.
                if(isHole && h.collider.gameObject.layer == Prefabs.PLANET_LAYER)
                {
                    continue;
                }

                float dist = h.fraction;
                goalScale = dist * 0.1f + 0.02f;
                break;
            }
            if(h.collider.gameObject.layer == Prefabs.PLANET_HOLE_TRIGGER_LAYER)
            {
                isHole = true;
            }

        }
    }

    void Update()
    {
        Color c = spriteRenderer.color;

        if (timeout > 0)
        {
            if (transform.localScale.x < goalScale)
            {
                Vector3 tmp = transform.localScale;
                // Grows by 40 scale units per second, clamped at goalScale, with y kept equal to
                // x.
                tmp.x += Time.deltaTime * 40;
                if(tmp.x > goalScale)
                {
                    tmp.x = goalScale;
                }
                tmp.y = tmp.x;
                transform.localScale = tmp;
            }
            if (c.a < 1)
            {
                // Fades in over a tenth of a second.
                c.a += Time.deltaTime * 10;
                if (c.a > 1) c.a = 1;
                spriteRenderer.color = c;
            }
        }
        else
        {
            // Fades out over a third of a second once the lifetime has passed.
            c.a -= Time.deltaTime * 3;
            spriteRenderer.color = c;
            if(c.a <= 0)
            {
                Destroy(gameObject);
                // One bolt in five (0 to 4 from the integer range) turns its cloud's thunderstorm
                // off; cloud must be assigned by whatever spawns the bolt.
                if (Random.Range(0, 5) == 0)
                {
                    cloud.SetThunderstorm(false);
                }
            }
        }

        timeout -= Time.deltaTime;
    }
}
