using UnityEngine;

/// <summary>
/// Trigger hole that links a collider to its cannon.
/// </summary>
public class CannonHole : UnityEngine.MonoBehaviour {
	public Cannon cannon; // hook up the cannon to this hole in the inspector

	void Start() {

	}

	void Update() {

	}

    // used in GravBody.InitiateOutside collider raycast check.
    public Cannon GetCannon() { return cannon; }
}
