/*
 * Estimates a fling velocity from the last few scroll offsets and then decays it over time. Frame
 * stores each offset and its time in four-slot ring buffers. Finish turns the oldest and newest
 * stored samples into per-second x and y velocities, then clears the buffers. UpdateVelocity is
 * then called each frame and shrinks the velocity until both axes stop, at which point Reset
 * clears all state.
 */
using UnityEngine;

public class CameraVelocitySystem
{
    /// <summary>
    /// These are three parallel ring buffers, all indexed by lastScrollsPointer, and the length of
    /// xLastScrolls is used as their shared capacity.
    /// </summary>
    private float[] lastScrollTimes = new float[4];
    private float[] xLastScrolls = new float[4];
    private float[] yLastScrolls = new float[4];

    private int lastScrollsPointer = 0;
    /// <summary>
    /// Counts Frame calls since the last clear, so Finish can tell whether the ring has wrapped.
    /// </summary>
    private int scrollFrames = 0;

    public float xVelocity, yVelocity;
    public bool hasVelocity;

    float velocityConstantSlowdown = 1.72f;
    float velocityRelativeSlowdown = 3f;

    float velocityStopThreshold = 0.1f;
    

    public CameraVelocitySystem()
    {

    }

    public void Reset()
    {
        xVelocity = yVelocity = 0;
        hasVelocity = false;
        scrollFrames = 0;

        lastScrollsPointer = 0;

        for (int i = 0; i < xLastScrolls.Length; i++)
        {
            xLastScrolls[i] = yLastScrolls[i] = lastScrollTimes[i] = 0;
        }
    }

    public void Frame(float xDifference, float yDifference)
    {
        lastScrollTimes[lastScrollsPointer] = Time.time;

        xLastScrolls[lastScrollsPointer] = xDifference;
        yLastScrolls[lastScrollsPointer] = yDifference;

        // The pointer wraps after four frames, so once the ring is full it always points at the
        // oldest sample.
        lastScrollsPointer = (lastScrollsPointer + 1) % xLastScrolls.Length;
        scrollFrames++;
    }

    public void Finish()
    {
        // With a full ring, the pointer marks the oldest sample and the slot just before it holds
        // the newest. For example, after six frames the pointer is 2, so slot 2 holds frame 3 and
        // slot 1 holds frame 6.
        if (scrollFrames >= xLastScrolls.Length)
        {
            float firstX = xLastScrolls[lastScrollsPointer];
            float firstY = yLastScrolls[lastScrollsPointer];
            float firstTime = lastScrollTimes[lastScrollsPointer];
            
            lastScrollsPointer--;

            if (lastScrollsPointer < 0)
            {
                lastScrollsPointer = xLastScrolls.Length - 1;
            }

            float lastX = xLastScrolls[lastScrollsPointer];
            float lastY = yLastScrolls[lastScrollsPointer];
            float lastTime = lastScrollTimes[lastScrollsPointer];

            float timeSpan = lastTime - firstTime;

            xVelocity = (lastX - firstX) / timeSpan;
            yVelocity = (lastY - firstY) / timeSpan;
        } else if(scrollFrames > 1)
        {
            float firstX = xLastScrolls[0];
            float firstY = yLastScrolls[0];
            float firstTime = lastScrollTimes[0];

            float lastX = xLastScrolls[lastScrollsPointer - 1];
            float lastY = yLastScrolls[lastScrollsPointer - 1];
            float lastTime = lastScrollTimes[lastScrollsPointer - 1];
            
            float timeSpan = lastTime - firstTime;

            xVelocity = (lastX - firstX) / timeSpan;
            yVelocity = (lastY - firstY) / timeSpan;
        }
        else
        {
            // With one sample or none there is no time span, so no velocity is produced.
            xVelocity = yVelocity = 0;
        }

        if(xVelocity == 0 && yVelocity == 0)
        {
            hasVelocity = false;
        }
        else
        {
            hasVelocity = true;
        }

        // The buffers are cleared so the next gesture starts fresh, while the computed velocity
        // stays in xVelocity and yVelocity.
        scrollFrames = 0;

        lastScrollsPointer = 0;

        for (int i = 0; i < xLastScrolls.Length; i++)
        {
            xLastScrolls[i] = yLastScrolls[i] = lastScrollTimes[i] = 0;
        }
    }

    /// <summary>
    /// Each call first moves each axis toward zero by a constant 1.72 per second, then removes a
    /// further 3 × deltaTime share of what remains. For example, x = 2 with deltaTime 0.02 becomes
    /// 1.9656 and then about 1.848.
    /// </summary>
    public void UpdateVelocity()
    {
        if (xVelocity > 0)
        {
            xVelocity -= Time.deltaTime * velocityConstantSlowdown;
        }
        else
        {
            xVelocity += Time.deltaTime * velocityConstantSlowdown;
        }

        if (yVelocity > 0)
        {
            yVelocity -= Time.deltaTime * velocityConstantSlowdown;
        }
        else
        {
            yVelocity += Time.deltaTime * velocityConstantSlowdown;
        }

        xVelocity -= (xVelocity * velocityRelativeSlowdown * Time.deltaTime);
        yVelocity -= (yVelocity * velocityRelativeSlowdown * Time.deltaTime);

        // Any axis whose magnitude falls below 0.1 snaps to zero, so the decay ends instead of
        // approaching zero forever.
        if(Mathf.Abs(xVelocity) < velocityStopThreshold)
        {
            xVelocity = 0;
        }

        if (Mathf.Abs(yVelocity) < velocityStopThreshold)
        {
            yVelocity = 0;
        }

        // Once both axes are zero, Reset clears hasVelocity so callers stop applying the fling.
        if(xVelocity == 0 && yVelocity == 0)
        {
            Reset();
        }
    }
}
