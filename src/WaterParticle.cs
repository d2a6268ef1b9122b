/*
 * A splash droplet. Launch gives it a random outward velocity around upAngle. Each Update then
 * accelerates it toward forcePosition at 15 units per second squared, and it is destroyed once it
 * comes within distance of that point or its 5-second lifetime runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaterParticle : MonoBehaviour
{

    private static float colorPadding = 0.075f;

    private Vector3 forcePosition;
    private float distance;
    private Vector3 velocity = Vector3.zero;
    private float lifeTime = 5.0f;

    private SpriteRenderer sr;

	void Awake () {
        // The renderer is fetched in Awake, which runs during instantiation, so SetColor works
        // right after spawning.
        sr = GetComponent<SpriteRenderer>();
	}

    void Start()
    {

    }
	
	void Update ()
    {

        Vector3 direction = (forcePosition - this.transform.position).normalized;
        Vector3 acceleration = direction * 15.0f;

        velocity += acceleration * Time.deltaTime;
        this.transform.position += velocity * Time.deltaTime;

        lifeTime -= Time.deltaTime;

        if(lifeTime <= 0 || Vector3.Distance(this.transform.position, forcePosition) < distance)
        {
            GameObject.Destroy(gameObject);
        }

    }

    public void Launch(Vector3 forcePosition, float upAngle, float ballForce, float distance)
    {
        this.distance = distance;
        this.forcePosition = forcePosition;

        // upAngle is in radians, with a spread of ±π/4 (45°); the speed ranges from 42% to 98% of
        // ballForce.
        float randomAngle = upAngle + Random.Range(-Mathf.PI / 4, Mathf.PI / 4);
        float randomForce = Random.Range(0.6f, 1.4f) * ballForce * 0.7f;

        velocity = new Vector3(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle)) * randomForce;

        // Each droplet gets a uniform random x and y scale between 0.5 and 1.2.
        float s = Random.Range(0.5f, 1.2f);
        this.transform.localScale = new Vector3(s, s, 1);
    }

    public void SetColor(Color c)
    {
        sr.color = c;
    }

}
