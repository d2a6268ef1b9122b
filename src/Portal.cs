/*
 * Teleports gravity bodies between two linked portals. Awake makes the link two-way.
 * OnTriggerEnter2D moves a body that enters to the partner, keeping its sideways offset unless the
 * partner centres it, and rebuilds its velocity from the partner's settings. If that body is the
 * camera target, it also moves and may turn the camera. The teleporterTime stamp on each body
 * stops the exit portal's own trigger from sending it straight back.
 */
using UnityEngine;

public class Portal: MonoBehaviour
{
    /// <summary>
    /// Smallest exit speed along the portal axis, so even a slow body keeps moving after the jump.
    /// </summary>
    private static float minOutVelocity = 5;

    public Portal linkedPortal;
    public bool applyPlanetRotation;
    public bool centerPosition;
    public bool straightVelocity;
    [Tooltip("Requires straight velocity to be enabled\nValue 0 = ignore this field")]
    public float fixedVelocity;

    /// <summary>
    /// Set when the x scale is negative; bodies leaving through a flipped portal have the velocity
    /// part along its right axis reversed.
    /// </summary>
    private bool flip;
    private GameObject planet;

    void Awake()
    {
        if (linkedPortal != null)
        {
            // This only logs when the partner is already linked elsewhere; the link is overwritten
            // anyway.
            if(linkedPortal.linkedPortal != null && linkedPortal.linkedPortal != this)
            {
                Debug.LogError("Portal Link Error");
            }
            linkedPortal.linkedPortal = this;
        }

        if(transform.localScale.x < 0)
        {
            flip = true;
        }
        if (applyPlanetRotation)
        {
            planet = transform.parent.gameObject;
        }
    }

    void Start()
    {
        transform.Find("Beam").localPosition = Vector3.zero;
        if (linkedPortal == null)
        {
            Debug.LogError("Portal link missing");
        }
    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        GravBody gb = collision.gameObject.GetComponent<GravBody>();
        // Ignores bodies teleported within the last 0.2 seconds, such as one that arrives inside
        // the exit portal's trigger.
        if (gb && Time.time - gb.teleporterTime > 0.2f)
        {
            // Turn from this portal's frame into the partner's, plus 180; two portals with the
            // same angle give 180.
            float angle = Mathf.DeltaAngle(transform.eulerAngles.z, linkedPortal.transform.eulerAngles.z) + 180;
            
            Quaternion rot = Quaternion.Euler(0, 0, angle);
            
            Vector3 forwardDiff;
            if (linkedPortal.centerPosition)
            {
                forwardDiff = Vector3.zero;
            }
            else
            {
                // Keeps only the offset along the portal's local y: rotate into portal space, drop
                // x, rotate back.
                forwardDiff = (transform.position - gb.transform.position);
                forwardDiff = Quaternion.Euler(0, 0, -transform.eulerAngles.z) * forwardDiff;
                forwardDiff.x = 0;
                forwardDiff = Quaternion.Euler(0, 0, transform.eulerAngles.z) * forwardDiff;
            }
            
            SpawnParticle(transform.position - forwardDiff);
            // Places the body at the same offset on the partner, turned by rot.
            gb.transform.position = linkedPortal.transform.position - rot * new Vector3(forwardDiff.x, forwardDiff.y, 0);
            SpawnParticle(gb.transform.position);
            
            if (linkedPortal.straightVelocity)
            {
                float velocity;
                // A fixedVelocity of 0 keeps the body's current speed.
                if(linkedPortal.fixedVelocity == 0)
                {
                    velocity = gb.rigidBody.velocity.magnitude;
                }
                else
                {
                    velocity = linkedPortal.fixedVelocity;
                }
                // The exit direction is the partner's angle plus 180, along its local -x.
                float a = (linkedPortal.transform.eulerAngles.z + 180) * Mathf.Deg2Rad;
            
                if (velocity < minOutVelocity) velocity = minOutVelocity;
                gb.rigidBody.velocity = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * velocity;
            }
            else
            {
                // Velocity in this portal's frame; its x part is raised to a magnitude of at least
                // 5 with its sign kept, and an x of exactly 0 becomes -5.
                Vector3 tmp = Quaternion.Euler(0, 0, -transform.eulerAngles.z) * gb.rigidBody.velocity;
                if(tmp.x > 0) {
                    if (tmp.x < minOutVelocity) tmp.x = minOutVelocity;
                }
                else
                {
                    if (tmp.x > -minOutVelocity) tmp.x = -minOutVelocity;
                }
                gb.rigidBody.velocity = Quaternion.Euler(0, 0, transform.eulerAngles.z) * rot * tmp;
            }

            if (linkedPortal.flip)
            {
                gb.rigidBody.velocity = Vector3.Reflect(gb.rigidBody.velocity, linkedPortal.transform.rotation * Vector3.right);
            }
            
            gb.teleporterTime = Time.time;
            // The camera jumps to the body's new x and y and keeps its own z.
            if(CameraManager.Instance.IsTarget(gb.transform))
            {
                Vector3 newCamPos = gb.transform.position;
                newCamPos.z = Camera.main.transform.position.z;
                Camera.main.transform.position = newCamPos;

                // Turns the camera so the exit planet's centre lies straight below the body on
                // screen; the planet field is set in Awake only when applyPlanetRotation is on,
                // the same flag checked here.
                if (linkedPortal.applyPlanetRotation)
                {
                    Vector3 newNormal = (linkedPortal.planet.transform.position - gb.transform.position).normalized;
                    Camera.main.transform.eulerAngles = new Vector3(
                        0,
                        0,
                        Mathf.Atan2(newNormal.y, newNormal.x) * Mathf.Rad2Deg + 90
                        );
                }
            }

            CameraManager.Instance.OnPortal();
        }
    }

    /// <summary>
    /// Instantiates the portal particle prefab at a world position; PortalParticle destroys itself
    /// when done.
    /// </summary>
    public void SpawnParticle(Vector3 position)
    {
        PortalParticle p = GameObject.Instantiate(Prefabs.Instance.PortalParticle).GetComponent<PortalParticle>();
        p.transform.position = position;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        
    }
}
