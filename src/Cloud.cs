using UnityEngine;

/// <summary>
/// A cloud that, while its thunderstorm is on, keeps one lightning bolt under itself.
/// </summary>
public class Cloud : MonoBehaviour {

    public GameObject lightningBoltPrefab;

    private bool thunderstorm = false;
    private LightningBolt bolt;

    void Update() {
        if (thunderstorm && !bolt) {
            GameObject go = Instantiate(lightningBoltPrefab);
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            bolt = go.GetComponent<LightningBolt>();
            bolt.cloud = this;
        }
    }

    public void SetThunderstorm(bool storm) {
        thunderstorm = storm;
    }
}
