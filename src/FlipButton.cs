/*
 * Starts a camera flip on click and ignores further clicks until OnFlipFinish clears the flag.
 */
using UnityEngine;

public class FlipButton : MonoBehaviour {

    private bool flipping = false;

	void Start () {
        Camera.main.GetComponent<FollowCamera>().SetFlipButton(this);
    }
    
	void Update () {
        
	}

    void OnMouseDown() {
        if (!flipping) {
            flipping = true;
            Camera.main.GetComponent<FollowCamera>().FlipAround();
        }
    }

    public void OnFlipFinish() {
        flipping = false;
    }
}
