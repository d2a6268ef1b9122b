using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the prefabs and the level in code, as Unity would load them from the scene, in the order
/// their scripts need to wake.
/// </summary>
public static class Level
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        c.isTrigger = trigger;
        return c;
    }

    private static GameObject Prefab(GameObject root)
    {
        Engine.MakePrefab(root);
        return root;
    }

    private static GameObject GolfBallPrefab()
    {
        GameObject ball = Obj("GolfBall");
        ball.AddComponent<GolfBall>();
        ball.AddComponent<GravBody>();
        ball.AddComponent<InitialVelocity>().magnitude = 0;
        ball.AddComponent<Rigidbody2D>();
        Circle(ball, 0.5f, false);
        ball.AddComponent<SpriteRenderer>();
        Obj("Particles", Obj("ParticlesParent", ball)).AddComponent<ParticleSystem>();
        return Prefab(ball);
    }

    /// <summary>
    /// A hole that points up: a trigger over the opening, a score area and a bottom to rest on.
    /// </summary>
    private static GameObject GolfHolePrefab(string name, float size)
    {
        GameObject hole = Obj(name);
        hole.tag = "GolfHole";
        hole.AddComponent<GolfHole>();
        Box(Obj("HoleTrigger", hole, 0, -1f * size), 0.8f * size, 2.4f * size, true).gameObject.layer = Prefabs.PLANET_HOLE_TRIGGER_LAYER;
        Box(Obj("ScoreArea", hole, 0, -1.3f * size), 1f * size, 0.8f * size, true);
        Box(Obj("Bottom", hole, 0, -2f * size), 2f * size, 0.4f * size, false).gameObject.layer = Prefabs.PLANET_HOLE_LAYER;
        return Prefab(hole);
    }

    private static GameObject SpritePrefab<T>(string name) where T : Component
    {
        GameObject go = Obj(name);
        go.AddComponent<T>();
        go.AddComponent<SpriteRenderer>();
        return Prefab(go);
    }

    public static GeneratedPlanet Planet(string name, float x, float y, float radius, float atmosphere, string size)
    {
        GameObject planet = Obj(name, null, x, y);
        GeneratedPlanet gp = planet.AddComponent<GeneratedPlanet>();
        gp.planetEdtiorSettings = new PlanetEditorSettings();
        gp.planetEdtiorSettings.size = size;
        Circle(planet, radius, false);
        Circle(Obj("Atmosphere", planet), atmosphere, true);
        return gp;
    }

    /// <summary>
    /// The layer matrix: bodies over a hole pass the planet's ground, grabbed bodies pass every
    /// solid thing, and the UI layer touches nothing.
    /// </summary>
    private static void SetUpLayers()
    {
        Physics2D.IgnoreLayerCollision(Prefabs.GRAV_BODY_OVER_HOLE_LAYER, Prefabs.PLANET_LAYER);
        int[] solid = { 0, Prefabs.GRAV_BODY_LAYER, Prefabs.GRAV_BODY_OVER_HOLE_LAYER, Prefabs.GRAB_LAYER, Prefabs.GRAB_OVER_HOLE_LAYER,
            Prefabs.PLANET_LAYER, Prefabs.PLANET_OBJECT_LAYER, Prefabs.PLANET_HOLE_LAYER };
        foreach (int layer in solid)
        {
            Physics2D.IgnoreLayerCollision(Prefabs.GRAB_LAYER, layer);
            Physics2D.IgnoreLayerCollision(Prefabs.GRAB_OVER_HOLE_LAYER, layer);
        }
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("UI"), layer);
        }
    }

    /// <summary>
    /// A heavier planet far right of the first, with a cannon under an opening in its top: planet, anchor,
    /// cannon, basis, barrel with a hole trigger, a bottom and walls the ball rests between.
    /// </summary>
    private static void CannonPlanet()
    {
        GeneratedPlanet planet = Planet("CannonPlanet", 100, -12, 10, 30, "1024");
        planet.acceleration = 40;
        planet.spawnHole = false;
        Box(Obj("Opening", planet.gameObject, 0, 8), 1.6f, 6, true).gameObject.layer = Prefabs.PLANET_HOLE_TRIGGER_LAYER;
        GameObject cannonObject = Obj("Cannon", Obj("Anchor", planet.gameObject, 0, 5));
        Cannon cannon = cannonObject.AddComponent<Cannon>();
        GameObject barrel = Obj("Barrel", Obj("Basis", cannonObject));
        Obj("Particles", barrel).AddComponent<ParticleSystem>();
        GameObject hole = Obj("CannonHole", barrel, 0, 0.6f);
        hole.tag = "CannonHole";
        hole.AddComponent<CannonHole>().cannon = cannon;
        Box(hole, 0.9f, 1.2f, true);
        Box(Obj("BarrelBottom", barrel, 0, -0.2f), 1.4f, 0.4f, false).gameObject.layer = Prefabs.PLANET_HOLE_LAYER;
        Box(Obj("BarrelLeft", barrel, -0.7f, 0.6f), 0.2f, 1.6f, false).gameObject.layer = Prefabs.PLANET_HOLE_LAYER;
        Box(Obj("BarrelRight", barrel, 0.7f, 0.6f), 0.2f, 1.6f, false).gameObject.layer = Prefabs.PLANET_HOLE_LAYER;
    }

    /// <summary>
    /// A place on a planet of radius 10, relative to its centre: height above the surface, at an angle.
    /// </summary>
    private static Vector3 OnSurface(float angle, float height)
    {
        float a = angle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * (10 + height);
    }

    private static GameObject WithSprite(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = Obj(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// A crate, a sign and its panel, a flat-gravity platform and a rock on the first planet; two
    /// linked portals and a rocket out in space.
    /// </summary>
    private static void WorldObjects(GeneratedPlanet planet, Prefabs prefabs, CanvasGroup guiGroup)
    {
        GameObject grabParticles = Obj("GrabParticles");
        grabParticles.AddComponent<ParticleSystem>();
        grabParticles.SetActive(false);
        prefabs.grabParticlesObject = grabParticles;

        Vector3 p = OnSurface(135, 0.8f);
        GameObject crate = WithSprite("Crate", planet.gameObject, p.x, p.y);
        crate.AddComponent<GravBody>();
        crate.AddComponent<Grabbable>();
        Box(crate, 1, 1, false);

        p = OnSurface(115, 1);
        GameObject sign = Obj("Sign", planet.gameObject, p.x, p.y);
        sign.AddComponent<Sign>().text = "Mind the water";
        sign.AddComponent<Animator>();
        Box(sign, 1.5f, 1.5f, true);
        WithSprite("Glow", sign).AddComponent<SpriteGlow>().glowColor = new Color(1, 0.9f, 0.4f);
        WithSprite("Mark", sign, 0, 1).AddComponent<SpriteGlow>();
        Obj("SignSpawn", sign, 0, 1.5f);

        GameObject panel = Obj("SignCanvas");
        SignCanvas signCanvas = panel.AddComponent<SignCanvas>();
        GameObject image = Obj("SignImage", panel);
        Box(image, 400, 300, true).enabled = false;
        Obj("SignText", image).AddComponent<Text>();
        signCanvas.signImage = image.transform;
        signCanvas.guiCanvasGroup = guiGroup;
        panel.SetActive(false);
        prefabs.signCanvas = signCanvas;

        p = OnSurface(30, 0.3f);
        GameObject platform = Obj("Platform", planet.gameObject, p.x, p.y);
        platform.transform.eulerAngles = new Vector3(0, 0, -60);
        PlanetObject planetObject = platform.AddComponent<PlanetObject>();
        planetObject.groundDrag = true;
        planetObject.flatGravity = true;
        Box(platform, 6, 0.6f, false);

        p = OnSurface(200, 0.3f);
        GameObject rock = Obj("Rock", planet.gameObject, p.x, p.y);
        rock.AddComponent<UsePlanetGroundDrag>();
        Circle(rock, 0.6f, false);

        // A flipped portal in space, linked to one beside the cannon planet that turns the view to it.
        GameObject entry = Obj("PortalA", null, -40, 40);
        entry.transform.localScale = new Vector3(-1, 1, 1);
        GameObject exit = Obj("PortalB", GameObject.Find("CannonPlanet"), 15, 0);
        exit.transform.eulerAngles = new Vector3(0, 0, 270);
        foreach (GameObject portal in new[] { entry, exit })
        {
            portal.AddComponent<Portal>();
            Box(portal, 1, 3, true);
            WithSprite("Beam", portal, 0.5f, 0);
        }
        entry.GetComponent<Portal>().linkedPortal = exit.GetComponent<Portal>();
        exit.GetComponent<Portal>().applyPlanetRotation = true;

        GameObject rocket = WithSprite("Rocket", null, -100, 60);
        rocket.AddComponent<Rigidbody2D>();
        rocket.AddComponent<GravBody>();
        rocket.AddComponent<Rocket>();
        Box(rocket, 0.6f, 1.5f, false);
        foreach (string booster in new[] { "left", "right", "forward", "back" })
        {
            WithSprite(booster, rocket).SetActive(false);
        }
    }

    /// <summary>
    /// A debris ring, god rays, a background and a storm cloud on the first planet; the star field;
    /// a particle system sorted to the back.
    /// </summary>
    private static void Decorations(GeneratedPlanet planet)
    {
        Obj("DebrisRing", planet.gameObject).AddComponent<DebrisRing>().radius = 14;

        GameObject ray = Prefab(WithSprite("GodRay", null));
        Obj("GodRaySystem", planet.gameObject).AddComponent<GodRaySystem>().godRayPrefab = ray;

        WithSprite("PlanetBackground", planet.gameObject).AddComponent<PlanetBackground>();

        GameObject bolt = SpritePrefab<LightningBolt>("LightningBolt");
        Vector3 p = OnSurface(60, 13);
        GameObject cloud = WithSprite("Cloud", planet.gameObject, p.x, p.y);
        cloud.transform.eulerAngles = new Vector3(0, 0, -30);
        cloud.AddComponent<Cloud>().lightningBoltPrefab = bolt;

        Obj("StarBackground").AddComponent<StarBackground>();

        GameObject particles = Obj("ParticleTest");
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Renderer>();
        particles.AddComponent<ParticleTest>();
    }

    public static void Build()
    {
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 96;
        SetUpLayers();
        Engine.BeginLoad();

        GameObject prefabsObject = Obj("Prefabs");
        Prefabs prefabs = prefabsObject.AddComponent<Prefabs>();
        prefabs.GolfBall = GolfBallPrefab();
        prefabs.ProjectionBullet = SpritePrefab<ProjectionBullet>("ProjectionBullet");
        prefabs.WaterParticle = SpritePrefab<WaterParticle>("WaterParticle");
        prefabs.PortalParticle = SpritePrefab<PortalParticle>("PortalParticle");
        prefabs.Debris = SpritePrefab<Debris>("Debris");
        prefabs.Debris.GetComponent<SpriteRenderer>().sortingLayerName = "DebrisFront";
        prefabs.GolfHole_1024 = GolfHolePrefab("GolfHole_1024", 1);
        prefabs.GolfHole_2048 = GolfHolePrefab("GolfHole_2048", 2);
        prefabs.GolfHole_2048_150 = GolfHolePrefab("GolfHole_2048_150", 1.5f);

        Obj("GravManager").AddComponent<GravManager>();

        GameObject camera = Obj("MainCamera", null, 0, 0, -50);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<FollowCamera>();
        camera.AddComponent<CameraManager>();
        camera.AddComponent<Antialiasing>();

        GameObject gui = Obj("GUICanvas");
        gui.AddComponent<CanvasScaler>();
        CanvasGroup guiGroup = gui.AddComponent<CanvasGroup>();
        Obj("GUIElement", gui).AddComponent<GUIDeviceOrientator>();
        // The flip button rides with the camera, in front of everything, at the view's top right.
        GameObject flip = Obj("FlipButton", camera, 8, 4, 10);
        flip.layer = LayerMask.NameToLayer("UI");
        flip.AddComponent<FlipButton>();
        Box(flip, 2, 2, true);

        GameObject controlsObject = Obj("Controls");
        Controls controls = controlsObject.AddComponent<Controls>();
        GameObject ballAiming = Obj("BallAiming", controlsObject);
        controls.ballAiming = ballAiming.AddComponent<BallAiming>();
        GameObject fingerAiming = Obj("FingerAiming", ballAiming, 0, 0, -20);
        fingerAiming.layer = LayerMask.NameToLayer("UI");
        fingerAiming.AddComponent<FingerAiming>();
        Circle(fingerAiming, 1, true);
        Obj("FingerGrab", fingerAiming);
        GameObject cannonAiming = Obj("CannonAiming", controlsObject);
        controls.cannonAiming = cannonAiming.AddComponent<CannonAiming>();
        GameObject elements = Obj("CannonAimingElements", cannonAiming);
        controls.cannonAiming.elements = elements.AddComponent<CannonAimingElements>();
        foreach (string button in new[] { "TurnLeft", "TurnRight", "Fire" })
        {
            WithSprite(button, elements);
        }

        Obj("TrajectoryProjector").AddComponent<TrajectoryProjector>();

        GeneratedPlanet planet = Planet("Planet", 0, -12, 10, 30, "1024");
        // A pond on the ground a little right of the tee, facing outward.
        GameObject water = Obj("Water", planet.gameObject, 10.5f * Mathf.Cos(75 * Mathf.Deg2Rad), 10.5f * Mathf.Sin(75 * Mathf.Deg2Rad));
        water.transform.eulerAngles = new Vector3(0, 0, -15);
        water.layer = Prefabs.WATER_TRIGGER_LAYER;
        Box(water, 2.5f, 1, true);
        water.AddComponent<WaterRotation>().splashColor = new Color(0.4f, 0.7f, 1);
        WithSprite("WaterSprite", water);
        WithSprite("WaterSprite_dark", water);

        CannonPlanet();
        WorldObjects(planet, prefabs, guiGroup);
        Decorations(planet);

        Engine.EndLoad();
    }
}
