/*
 * Builds a ring of debris at Start by spawning numDebris copies of the shared debris prefab as
 * children of this object. Each copy gets a random height, size, speed and color. Every field that
 * has a Padding partner is a centre value, and its random range spans that centre plus or minus
 * the padding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DebrisRing : MonoBehaviour
{
    public float yPosition;

    private GameObject prefab;

    private LinkedList<Debris> debrisList = new LinkedList<Debris>();

    public float ringHeight = 0.6f;
    public int numDebris = 100;
    public float radius = 5;
    public float radiusPadding = 0.5f;
    public float speed = 30;
    public float speedPadding = 5;
    public float scale = 0.75f;
    public float scalePadding = 0.25f;

    public Color[] colors = new Color[] 
    {
        new Color(0.8f, 0.3f, 0.3f),
        new Color(0.3f, 0.8f, 0.8f),
    };

    public float colorPadding = 0.1f;
    
    void Start ()
    {
        // An empty array would leave nothing for the color pick below to index, so the two default
        // colors are put back.
        if(colors.Length < 1)
        {
            colors = new Color[2];
            colors[0] = new Color(0.8f, 0.3f, 0.3f);
            colors[1] = new Color(0.3f, 0.8f, 0.8f);
        }

        this.transform.localScale = new Vector3(1, 1, 1);
        prefab = Prefabs.Instance.Debris;

        for (int i = 0; i < numDebris; i++)
        {
            SpawnDebris();
        }
    }
    
	void Update ()
    {
	
	}

    public void SpawnDebris()
    {
        GameObject debris = GameObject.Instantiate(prefab);
        debris.transform.SetParent(this.transform);

        Vector3 pos = Vector3.zero;

        // Each piece sits at local x = 0, with y random within yPosition ± ringHeight / 2; with
        // the defaults that is 0 ± 0.3.
        pos.y = Random.Range(yPosition - ringHeight / 2, yPosition + ringHeight / 2);
        debris.transform.localPosition = pos;
        debris.transform.rotation = Quaternion.identity;

        // Only x and y are set, both to the same value, so z scale stays 0; with the defaults the
        // value falls between 0.5 and 1.0.
        Vector3 scale = Vector3.zero;
        scale.x = scale.y = Random.Range(this.scale - scalePadding, this.scale + scalePadding);

        debris.transform.localScale = scale;

        Debris d = debris.GetComponent<Debris>();
        d.SetSpeed(Random.Range(speed - speedPadding, speed + speedPadding));
        // Each piece gets its spawn index as sortingOrder, so the orders run from 0 to numDebris −
        // 1 in spawn order.
        d.sortingOrder = debrisList.Count;

        debrisList.AddLast(d);

        // The integer overload of Random.Range excludes its upper bound, so every index it returns
        // is valid.
        Color c = colors[Random.Range(0, colors.Length)];
        d.SetColor(c, colorPadding);
    }

    
}
