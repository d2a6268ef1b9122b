using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif

public class Prefabs : UnityEngine.MonoBehaviour {

    public GameObject WaterParticle;
    public GameObject GolfBall;
    public GameObject ProjectionBullet;
    public GameObject PortalParticle;
    public GameObject Debris;
    public GameObject GolfHole_1024;
    public GameObject GolfHole_2048;
    public GameObject GolfHole_2048_150;

    // The scene's grab-particles object and sign panel.
    public GameObject grabParticlesObject;
    public SignCanvas signCanvas;

    public static GameObject grabParticles;

    public static Prefabs Instance;

    public static int GRAV_BODY_LAYER = 8;
    public static int GRAV_ZONE_LAYER = 9;
    public static int ATMOSPHERE_LAYER = 10;
    public static int GRAV_BODY_OVER_HOLE_LAYER = 11;
    public static int WATER_TRIGGER_LAYER = 12;
    public static int PLANET_HOLE_TRIGGER_LAYER = 13;
    public static int GRAB_LAYER = 14;
    public static int GRAB_OVER_HOLE_LAYER = 15;
    public static int PLANET_LAYER = 16;
    public static int PLANET_OBJECT_LAYER = 17;
    public static int PLANET_HOLE_LAYER = 18;
    public static int DRAG_AREA_LAYER = 19;
    public static int BOTH_GRAV_BODY_LAYERS, ALL_GRAV_BODY_LAYERS;

    void Awake() {

        BOTH_GRAV_BODY_LAYERS = (1 << GRAV_BODY_LAYER) | (1 << GRAV_BODY_OVER_HOLE_LAYER);
        ALL_GRAV_BODY_LAYERS = BOTH_GRAV_BODY_LAYERS | (1 << GRAB_LAYER) | (1 << GRAB_OVER_HOLE_LAYER);


        if (Instance && Instance != this) {
            Debug.LogError("SHOULDNT HAPPEN");
            Destroy(gameObject);
            return;
        }

        Instance = this;
        grabParticles = grabParticlesObject;

#if UNITY_EDITOR

        if (gameObject.GetComponent<LevelLoader>().levelNumber < 0) {
            PrefabUtility.DisconnectPrefabInstance(gameObject);

            #if UNITY_5_6

            Object pb = PrefabUtility.GetPrefabParent(gameObject);

            #else

            Object pb = PrefabUtility.GetCorrespondingObjectFromSource(gameObject);

            #endif


            PrefabUtility.ReconnectToLastPrefab(gameObject);
            PrefabUtility.RevertPrefabInstance(gameObject);
        }
#endif
    }

    void Start() {

    }

    public void ShowSign(Sign sign) {
        signCanvas.Show(sign);
    }

    void Update() {

    }
}
