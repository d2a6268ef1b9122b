/*
 * Holds only a static flag named set. Start and Update do nothing.
 */
using UnityEngine;

public class SpecialJointGravity : MonoBehaviour {
    public static bool set = false;

	private void Start () {
    }
    
    private void Update () {
	}
}
