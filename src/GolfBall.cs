/*
 * Decides when a launched ball has come to rest, scored or landed in water, and reports it to an
 * IBallEventListener. FixedUpdate keeps a 45-sample ring of speeds. When their mean drops below
 * 0.2, the ball scores if it is inside the score area; otherwise it is stopped and put to sleep,
 * and any later push wakes it. Update fades and destroys the ball after SelfDestruct and, 1.5
 * seconds after scoring or water entry, calls the listener, if one is set, once. While its
 * GravBody sits in a cannon, both updates do nothing.
 */
using UnityEngine;

public class GolfBall : MonoBehaviour {

    private static Color ProjectColor1 = Color.yellow;
    private static Color ProjectColor2 = Color.green;

    public bool freezeOnSleep = true;

    private Rigidbody2D rigidBody;

    private Color originalColor;

    private bool selfDestruct;
    private float selfDestructTimer = 1f;
    private float selfDestructSeconds = 0.5f;

    SpriteRenderer spriteRenderer;
    
    private bool sleeping;
    private bool inWater = false;

    private int velocityValuesPointer = 0;
    private float velocityValuesSum = 0;
    private float[] velocityValues = new float[45];

    private bool hasScored = false;
    private float scoreCountdown = 0;

    private IBallEventListener ballEventListener;

    private Vector3 oldPosition;

    private bool canSleep = true;

    private bool inScoreArea = false;

    private GravBody gravBody;

    private ParticleSystem particlesSystem;
    private Transform particlesParent;

    public bool particleTrailEnabled = false;

    private int numUpdates = 0;


    void Start () {
        particlesParent = transform.Find("ParticlesParent");
        particlesSystem = particlesParent.Find("Particles").GetComponent<ParticleSystem>();
        SetParticleTrailEnabled(particleTrailEnabled);

        gravBody = GetComponent<GravBody>();

        for (int i = 0; i < velocityValues.Length; i++) {
            velocityValues[i] = 1;
        }

        spriteRenderer = GetComponent<SpriteRenderer>();
        originalColor = spriteRenderer.color;

        rigidBody = GetComponent<Rigidbody2D>();

        oldPosition = transform.position;
    }
    
    void Update () {
        
        if (gravBody.isInCannon) {
            return;
        }

        if (selfDestruct) {
            float alpha = selfDestructTimer;
            Color color = spriteRenderer.color;
            color.a = alpha;
            spriteRenderer.color = color;

            // Alpha falls from 1 to 0 over selfDestructSeconds. At 0.5 seconds and 60 frames a
            // second it drops by 1/30 per frame, so the ball is destroyed after about 30 frames.
            selfDestructTimer -= Time.deltaTime / selfDestructSeconds;
            if (selfDestructTimer <= 0) {
                Destroy(gameObject);
            }
        }

        // The countdown stops at 1.5, so the listener hears only once; without a listener the
        // countdown never starts. Water entry also sets hasScored, so it takes the same delay but
        // ends in OnWater.
        if (hasScored && ballEventListener != null && scoreCountdown < 1.5f) {
            scoreCountdown += Time.deltaTime;

            if (scoreCountdown >= 1.5f) {
                if (inWater) {
                    ballEventListener.OnWater(this);
                } else {
                    ballEventListener.OnScore(this);
                }
            }
        }
    }

    void FixedUpdate() {
        
        if (gravBody.isInCannon) {
            return;
        }

        numUpdates++;

        // Rest detection is skipped while SetCanSleep(false) is in force, while asleep and after
        // scoring.
        if (canSleep && !sleeping && !hasScored) {
            float speed = rigidBody.velocity.magnitude;

            velocityValues[velocityValuesPointer] = speed;
            velocityValuesPointer = (velocityValuesPointer+1) % velocityValues.Length;

            velocityValuesSum = 0;
            for (int i = 0; i < velocityValues.Length; i++) {
                velocityValuesSum += velocityValues[i];
            }

            // Starting from all ones (a sum of 45), a ball at a standstill replaces one 1 with 0
            // per step. It first averages under 0.2 when the sum falls below 9, on the 37th step.
            if (velocityValuesSum / velocityValues.Length < 0.2f) {
                if (inScoreArea) {
                    OnScore();
                } else if (GetComponent<GravBody>().GetGravZones().Count > 0 || gravBody.onGround) {
                    rigidBody.velocity = Vector2.zero;
                    OnSleepEnter();
                } else {
                    // With no zone and no ground contact, the ball is still stopped and put to
                    // sleep, only with a warning.
                    Debug.LogWarning("GOLF BALL STUCK IN DEEP SPACE");
                    rigidBody.velocity = Vector2.zero;
                    OnSleepEnter();
                }
            }
        }
        
        if (sleeping) {
            // Velocity was zeroed on sleep entry, so only an outside push above 0.01 wakes the
            // ball.
            if (rigidBody.velocity.magnitude > 0.01f) {
                OnSleepExit();
            }
        }

        if(Debug.isDebugBuild) {
            // In debug builds only, this draws the path since the previous step for one second;
            // oldPosition is updated only here.
            Debug.DrawLine(transform.position, oldPosition, Color.white, 1, false);
            
            oldPosition = transform.position;
        }

        if (inWater) {
            // In water, speed is clamped to 1.25 while the direction is kept.
            float maxSpeed = 1.25f;
            if (rigidBody.velocity.magnitude > maxSpeed) {
                rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
            }
        }

        if (particleTrailEnabled) {
            var em = particlesSystem.emission;
            // The trail scales with speed: at speed 5 it emits 11 particles a second that start at
            // speed 5 and live 2 seconds. Touching the ground turns the trail off.
            em.rateOverTime = rigidBody.velocity.magnitude * 2.2f;

            var main = particlesSystem.main;
            main.startSpeedMultiplier = rigidBody.velocity.magnitude;
            main.startLifetime = 1f + rigidBody.velocity.magnitude * 0.2f;

            if (gravBody.onGround) {
                SetParticleTrailEnabled(false);
            }
        }
    }

    public void SetParticleTrailEnabled(bool enabled) {
        var em = particlesSystem.emission;
        // One chained assignment keeps the field and the emission module in step.
        particleTrailEnabled = em.enabled = enabled;
    }

    /// <summary>
    /// Ignored when already asleep or after scoring, so the listener hears each sleep once and
    /// never after a score.
    /// </summary>
    public void OnSleepEnter() {
        if (sleeping) {
            return;
        }

        if (hasScored) {
            return;
        }

        sleeping = true;
        
        if (ballEventListener != null) {
            ballEventListener.OnSleepEnter(this);
        }
    }

    public void OnSleepExit() {
        if (!sleeping) {
            return;
        }

        sleeping = false;
        // Refilled as in Start, so the first steps of a new flight never count as rest.
        for (int i = 0; i < velocityValues.Length; i++) {
            velocityValues[i] = 1;
        }

        spriteRenderer.color = originalColor;
        
        if (ballEventListener != null) {
            ballEventListener.OnSleepExit(this);
        }
    }

    public void SelfDestruct() {
        selfDestruct = true;
    }

    public bool IsSleeping() {
        return sleeping;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (collision.name == "ScoreArea") {
            inScoreArea = true;
        }
        if (collision.gameObject.layer == Prefabs.WATER_TRIGGER_LAYER) {
            OnWater();
        }
    }

    void OnTriggerExit2D(Collider2D collision) {
        if (collision.name == "ScoreArea") {
            inScoreArea = false;
        }
    }

    public void OnScore() {
        // Only the first score logs and tints the ball yellow; later calls do nothing.
        if (hasScored) {
            return;
        }

        Debug.Log("SCORE");
        hasScored = true;
        spriteRenderer.color = Color.yellow;
    }
    
    public void OnWater() {
        // Unlike OnScore this has no guard; it marks the ball as scored, which stops rest
        // detection and starts the delayed water report.
        hasScored = true;
        inWater = true;
    }
    
    public void SetBallEventListener(IBallEventListener listener) {
        ballEventListener = listener;
    }

    public void SetCanSleep(bool c) {
        canSleep = c;
    }

    public float GetMass() {
        return rigidBody.mass;
    }
}
