/*
 * Builds a star field once at Start from sprites loaded from Resources. Each cell of a 16×16 grid
 * has a chance to get a star. Every frame, the field follows the camera at a tenth of its
 * position.
 */
using UnityEngine;

public class StarBackground : MonoBehaviour {
	
	private void Start () {
        Object[] sprites = Resources.LoadAll("background/stars-001");
        int size = 16;
        float posDelta = 10.24f;
        // This offset centres the grid on the origin. With spacing 10.24 it is -76.8, so cell
        // centres run from -76.8 to 76.8.
        float pos = -posDelta * (size / 2) + posDelta * 0.5f;
        for (int xx = 0; xx < size; ++xx) {
            for (int yy = 0; yy < size; ++yy) {
                // About one cell in three gets a star.
                if (Random.Range(0, 3) == 1) {
                    GameObject go = new GameObject();
                    SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                    // Random.Range with ints excludes the upper bound. Indices run from 1 to
                    // Length - 1, so element 0 of the loaded array is never used.
                    sr.sprite = sprites[Random.Range(1, sprites.Length)] as Sprite;
                    sr.sortingLayerName = "Background";
                    sr.color = new Color(1, 1, 1, Random.Range(0.2f, 0.6f));
                    if (Random.Range(0, 2) == 0) {
                        sr.flipX = true;
                    }
                    if (Random.Range(0, 2) == 0) {
                        sr.flipY = true;
                    }

                    go.transform.parent = transform;
                    go.transform.position = new Vector3(xx * posDelta + pos, yy * posDelta + pos, 0);

                    float s = Random.Range(0.75f, 1);
                    go.transform.localScale = new Vector3(s, s, 1);
                }
            }
        }
    }

	private void Update () {
        // At a factor of 0.1, the field moves at a tenth of the camera's speed.
        transform.position = Camera.main.transform.position * 0.1f;
    }
}
