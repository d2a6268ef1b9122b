/*
 * Changes distance by 2 units per second: up while L is held, down while P is held.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{

    float distance = 2;

	void Start ()
    {
	
	}
	
	void Update ()
    {
        if (Input.GetKey(KeyCode.L))
        {
            distance += Time.deltaTime * 2;
        }

        if (Input.GetKey(KeyCode.P))
        {
            distance -= Time.deltaTime * 2;
        }
    }
}
