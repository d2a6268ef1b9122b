/*
 * Each frame moves to the target's x and y while keeping its own z; Start sets the main camera's
 * orthographic size to 2.
 */
using UnityEngine;

public class LockOnCamera : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        Camera.main.orthographicSize = 2f;
    }

    void Update()
    {
        Vector3 newPos = target.position;
        newPos.z = transform.position.z;
        transform.position = newPos;
    }
}
