/*
 * Moves this object in the XY plane at 10 units per second while any arrow key is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowsCamera : MonoBehaviour
{

	void Start ()
    {
	
	}
    
	void Update ()
    {
        Vector3 move = Vector3.zero;

        if(Input.GetKey(KeyCode.LeftArrow))
        {
            move.x = -1;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            move.x = 1;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            move.y = 1;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            move.y = -1;
        }

        // Normalizing keeps diagonal movement at the same speed as straight movement: (1, 1)
        // becomes about (0.707, 0.707).
        move.Normalize();
        
        this.transform.position += move * Time.deltaTime * 10;
        
    }
}
