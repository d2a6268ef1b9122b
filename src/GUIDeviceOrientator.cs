/*
 * Rotates every registered GUI object about z toward a shared target angle. SetTargetAngle resets
 * the step limit to zero. Each StaticUpdate call then moves all objects by at most that many
 * degrees and raises the limit by 360 per second, stopping once it passes 360.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIDeviceOrientator : MonoBehaviour {

    private static Quaternion targetRotation = Quaternion.identity;

    /// <summary>
    /// Starting above 360 keeps StaticUpdate idle until a target is set.
    /// </summary>
    private static float startTime = 361;

    private static LinkedList<GUIDeviceOrientator> orientators = new LinkedList<GUIDeviceOrientator>();

    void Start () {
        orientators.AddLast(this);

        transform.localRotation = targetRotation;
    }

    void Update () {
    }

    void OnDestroy() {
        orientators.Remove(this);
    }

    public static void StaticUpdate() {
        if (startTime <= 360) {
            foreach (var gdo in orientators) {
                gdo.transform.localRotation = Quaternion.RotateTowards(gdo.transform.localRotation, targetRotation, startTime);
            }
            startTime += Time.deltaTime * 360;
        }
    }

    public static void SetTargetAngle(float angle) {
        startTime = 0;
        targetRotation = Quaternion.Euler(0, 0, angle);
    }
}
