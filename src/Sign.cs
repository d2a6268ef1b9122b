/*
 * Makes a sign clickable. A click asks Prefabs.Instance.ShowSign to open the sign panel. The first
 * click also stops the glow animation and fades the glow and mark sprites over the following
 * frames, then destroys the mark.
 */
using UnityEngine;

public class Sign : MonoBehaviour {
    private bool glowFading = false;
    private SpriteRenderer glow;
    private SpriteRenderer mark;
    public string text = "I AM ERROR";
    private bool hasGlow = true;

    private SpriteRenderer[] glows = new SpriteRenderer[2];

	private void Start () {
        // Both renderers share one array so fading can loop over them. Slot 1 is set to null once
        // the mark is destroyed.
        glow = glows[0] = transform.Find("Glow").GetComponent<SpriteRenderer>();
        mark = glows[1] = transform.Find("Mark").GetComponent<SpriteRenderer>();
        Vector3 pos = transform.position;
        // The sign is forced to a fixed depth of -25 whatever depth it was placed at.
        pos.z = -25;
        transform.position = pos;
	}

	private void Update() {
		if (glowFading) {
			foreach (SpriteRenderer sr in glows) {
				if (!sr) {
					continue;
				}

				Color co = sr.color;
				// Alpha drops by 1.6 per second. Starting from 0.9, it reaches zero in about 0.56
				// seconds.
				co.a -= Time.deltaTime * 1.6f;
				sr.color = co;

				// Fading ends as soon as any renderer reaches zero. Both start at 0.9, so they
				// finish in the same frame.
				if (co.a <= 0) {
					glowFading = false;
				}
			}

			if (!glowFading && mark) {
				Destroy(mark);
				glows[1] = null;
			}
		}
	}

    private void OnMouseDown() {
        Prefabs.Instance.ShowSign(this);

        // hasGlow makes the fade and the disabling of SpriteGlow and the Animator happen only on
        // the first click.
        if (hasGlow) {
            hasGlow = false;
            glowFading = true;
            foreach (SpriteRenderer sr in glows) {
                if (!sr) {
                    continue;
                }
                Color c = Color.white;
                c.a = 0.9f;
                sr.color = c;
                sr.gameObject.GetComponent<SpriteGlow>().enabled = false;
            }

            transform.GetComponent<Animator>().enabled = false;
        }
    }

    public Vector3 GetSpawnWorldPosition() {
        return transform.Find("SignSpawn").position;
    }
}
