/*
 * Shows frames per second near the top-right corner, recomputed every second by a coroutine that
 * divides the frames counted by the real time elapsed.
 */
using UnityEngine;
using System.Collections;

public class FramesPerSecond : MonoBehaviour
{
    int FramesPerSec;
    string fps;
    float frequency = 1;

    void Start()
    {
        StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        for (; ; )
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            // WaitForSeconds follows scaled time, so the span is measured in real time to keep the
            // rate correct when timeScale changes.
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            fps = string.Format("FPS: {0}", Mathf.RoundToInt(frameCount / timeSpan));
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 100, 10, 150, 20), fps);
    }
}
