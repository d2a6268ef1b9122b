/*
 * Holds serializable per-planet editor choices: flip and water flags for each quadrant, hole
 * materials, cloud count and height, physics material, size, colour, atmosphere height and type
 * strings. In the code here, only size is read, by GeneratedPlanet when it chooses a golf hole
 * prefab.
 */
using UnityEngine;

[System.Serializable]
public class PlanetEditorSettings {
    [SerializeField] public bool flipTopLeft;
    [SerializeField] public bool flipTopRight;
    [SerializeField] public bool flipBottomRight;
    [SerializeField] public bool flipBottomLeft;
    [SerializeField] public bool waterTopLeft;
    [SerializeField] public bool waterTopRight;
    [SerializeField] public bool waterBottomRight;
    [SerializeField] public bool waterBottomLeft;

    [SerializeField] public Material holeMaterial_topLeft;
    [SerializeField] public Material holeMaterial_topRight;
    [SerializeField] public Material holeMaterial_bottomRight;
    [SerializeField] public Material holeMaterial_bottomLeft;
    [SerializeField] public int numClouds;
    [SerializeField] public PhysicsMaterial2D physicsMaterial;
    [SerializeField] public bool is150;

    /// <summary>
    /// SpawnHole recognises "1024", "2048" and "2048_150". Any other value, an empty string
    /// included, logs an error and no hole is spawned.
    /// </summary>
    [SerializeField] public string size;
    /// <summary>
    /// Each of these defaults applies when no serialized value overrides it.
    /// </summary>
    [SerializeField] public int planetSizeIndex = 1;
    [SerializeField] public Color planetColor = new Color(1, 1, 1, 1);
    [SerializeField] public float atmosphereHeight = 23.5f;
    [SerializeField] public string material_topLeft = "1";
    [SerializeField] public string material_topRight = "1";
    [SerializeField] public string material_bottomRight = "1";
    [SerializeField] public string material_bottomLeft = "1";
    [SerializeField] public string type = "default"; // one of few default planet types, or the special gold type
    [SerializeField] public string atmosphereType = "white_transparent";
    [SerializeField] public float cloudHeight = 13;
}
