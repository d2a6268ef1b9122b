using UnityEngine;

/// <summary>
/// Holds no behaviour; empty Unity callbacks only.
/// </summary>
public class CuteBall : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }

    void FixedUpdate() {
        
    }
}
