/*
 * Puts this object's renderer on the Background sorting layer at order -150, so it draws behind
 * items with a higher order on that layer.
 */
using UnityEngine;

public class ParticleTest : MonoBehaviour
{
    private ParticleSystem particleSystem;

    private void Start()
    {
        gameObject.GetComponent<ParticleSystem>();
        Renderer r = GetComponent<Renderer>();
        r.sortingLayerName = "Background";
        r.sortingOrder = -150;
    }

    private void Update()
    {
    }
}
