/*
 * Checks the scene's decorations through Play.Run: the debris ring, god rays, stars, planet
 * background and glow. It also covers splash and portal particles, the storm's lightning, the
 * frame-rate label, the particle test's sorting, the ball's self-destruct and the trajectory
 * bounds. Children are read by index through Transform.children and their components through
 * components. Most expected values are worked from a step of 0.02 seconds.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

public class DecorationTests
{
    [Fact]
    public void DebrisRingSpawnsPiecesOrbitingWithinItsHeightSortedByDepth()
    {
        // Four readings for each of the first three pieces: local position, scale, and the colour
        // and sorting layer of the component at index 2.
        string[] pieces = Enumerable.Range(0, 3).SelectMany(i => new[] { "get Planet/DebrisRing Transform.children." + i + ".localPosition",
            "get Planet/DebrisRing Transform.children." + i + ".localScale", "get Planet/DebrisRing Transform.children." + i + ".gameObject.components.2.color",
            "get Planet/DebrisRing Transform.children." + i + ".gameObject.components.2.sortingLayerName" }).ToArray();
        string[] o = Play.Run(new[] { "step 20", "get Planet/DebrisRing Transform.childCount" }.Concat(pieces).ToArray());
        Assert.Equal("100", o[0]);
        for (int i = 0; i < 3; i++)
        {
            // Each piece's four replies start at 1 + i × 4.
            float[] p = Play.Numbers(o[1 + i * 4]), s = Play.Numbers(o[2 + i * 4]), c = Play.Numbers(o[3 + i * 4]);
            // Within the ring's height of 0.6, at its radius of 14 for that height, give or take 0.5.
            Assert.InRange(p[1], -0.3f, 0.3f);
            // The ring lies in the x-z plane, so its radius comes from x and z; the extra 0.01
            // below 13.5 allows for rounding.
            Assert.InRange(Math.Sqrt(p[0] * p[0] + p[2] * p[2]), 13.5 - 0.01, 14.5);
            Assert.Equal(s[0], s[1]);
            Assert.InRange(s[0], 0.5f, 1f);
            // The colour must be within 0.1 of (0.8, 0.3) or of (0.3, 0.8) in red and green.
            // 0.1001 lets the edge pass despite float error.
            bool red = Math.Abs(c[0] - 0.8) <= 0.1001 && Math.Abs(c[1] - 0.3) <= 0.1001, cyan = Math.Abs(c[0] - 0.3) <= 0.1001 && Math.Abs(c[1] - 0.8) <= 0.1001;
            Assert.True(red || cyan);
            // Pieces with positive z, behind the planet, go to DebrisBack, and the rest to
            // DebrisFront.
            Assert.Equal(p[2] > 0 ? "DebrisBack" : "DebrisFront", o[4 + i * 4]);
        }
    }

    [Fact]
    public void GodRaysStandEvenlyRoundThePlanetFacingOutAndTurnSlowly()
    {
        string[] o = Play.Run("step 1", "get Planet/GodRaySystem Transform.childCount", "get Planet/GodRaySystem Transform.children.1.localPosition",
            "get Planet/GodRaySystem Transform.children.1.localEulerAngles", "get Planet/GodRaySystem Transform.eulerAngles", "step 50",
            "get Planet/GodRaySystem Transform.eulerAngles");
        Assert.Equal("5", o[0]);
        // 72 degrees apart, 2 inside the collider's radius of 10.
        Play.Near(o[1], 0.001, 8 * Math.Cos(0.4 * Math.PI), 8 * Math.Sin(0.4 * Math.PI), 0);
        // Facing out at 72 degrees means a z rotation of 72 - 90 = -18, shown as 342.
        Play.Near(o[2], 0.001, 0, 0, 342);
        // Fifty steps, one second, turn the system by -0.4 degrees.
        Assert.Equal(-0.4, Play.Numbers(o[4])[2] - Play.Numbers(o[3])[2], 3);
    }

    [Fact]
    public void StarsFillAboutAThirdOfTheGridFaintlyAndFollowTheCameraAtATenth()
    {
        string[] o = Play.Run("step 1", "get StarBackground Transform.childCount", "get StarBackground Transform.children.0.gameObject.components.1.color",
            "get StarBackground Transform.children.0.gameObject.components.1.sprite", "get StarBackground Transform.position", "get MainCamera Transform.position");
        Assert.InRange(int.Parse(o[0]), 60, 110);
        Assert.InRange(Play.Numbers(o[1])[3], 0.2f, 0.6f);
        Assert.Equal("stars-001", o[2]);
        float[] cam = Play.Numbers(o[4]);
        // Each axis of the background is a tenth of the camera's, z included.
        Play.Near(o[3], 0.0001, cam[0] * 0.1, cam[1] * 0.1, cam[2] * 0.1);
    }

    [Fact]
    public void PlanetBackgroundShrinksAsTheCameraMovesAway()
    {
        string[] o = Play.Run("step 100", "get Planet/PlanetBackground Transform.localScale", "get MainCamera Transform.position",
            "set GolfBall(Clone) Rigidbody2D.constraints None", "set GolfBall(Clone) Rigidbody2D.velocity 0,15", "step 40",
            "get Planet/PlanetBackground Transform.localScale", "get MainCamera Transform.position");
        float[] near = Play.Numbers(o[0]), far = Play.Numbers(o[2]), c1 = Play.Numbers(o[1]), c2 = Play.Numbers(o[3]);
        // The scale is 1 less a hundredth of the camera's distance from the planet centre: 13.5
        // away gives 0.865.
        Assert.Equal(1 - Math.Sqrt(c1[0] * c1[0] + (c1[1] + 12) * (c1[1] + 12)) * 0.01, near[0], 2);
        // After the ball is thrown up at 15, the camera has risen and the background has shrunk.
        Assert.True(far[0] < near[0] && c2[1] > c1[1]);
    }

    [Fact]
    public void GlowPulsesBetweenItsStartColourAndItsGlowColour()
    {
        string[] o = Play.Run("step 40", "get Sign/Glow SpriteRenderer.color");
        // From white toward (1, 0.9, 0.4) by (sin(t * 2) + 1) / 2 at t = 0.8.
        double f = (Math.Sin(0.8 * 2) + 1) / 2;
        // At t = 0.8, forty steps, f is about 0.9998, so the colour is nearly (1, 0.9, 0.4).
        Play.Near(o[0], 0.001, 1, 1 - 0.1 * f, 1 - 0.6 * f, 1);
    }

    [Fact]
    public void SplashDropsFallBackAndGoWaterSwaysAndPortalParticlesGrowShrinkAndGo()
    {
        // Runs the same gentle shot into the pond. One drop's velocity and position are read, its
        // distance set to 0, and its velocity read one step later.
        string[] o = Play.Run("step 100", "mouse 0 -1.5", "down", "step 1", "mouse -1.2 -1.5", "step 1", "up", "step 15",
            "get WaterParticle(Clone) WaterParticle.velocity", "get WaterParticle(Clone) Transform.position", "set WaterParticle(Clone) WaterParticle.distance 0",
            "step 1", "get WaterParticle(Clone) WaterParticle.velocity", "step 60", "get WaterParticle(Clone) WaterParticle.lifeTime", "step 200",
            "get WaterParticle(Clone) GameObject.activeSelf", "get Planet/Water/WaterSprite Transform.eulerAngles", "get Planet/Water/WaterSprite_dark Transform.eulerAngles");
        float[] v1 = Play.Numbers(o[0]), p = Play.Numbers(o[1]), v2 = Play.Numbers(o[2]);
        // 15 units/s² toward the planet's centre at (0, -12).
        double dx = -p[0], dy = -12 - p[1], d = Math.Sqrt(dx * dx + dy * dy);
        // Over one step of 0.02, the velocity changes by 15 × 0.02 = 0.3 along the unit direction
        // to the centre.
        Assert.Equal(15 * 0.02 * dx / d, v2[0] - v1[0], 2);
        Assert.Equal(15 * 0.02 * dy / d, v2[1] - v1[1], 2);
        // The others go near the planet; the one that may not lives 5 s.
        Assert.InRange(Play.Numbers(o[3])[0], 3.7f, 3.9f);
        // Two hundred steps on the drop is gone, so the get fails.
        Assert.StartsWith("error", o[4]);
        // 378 frames of swaying at 5 and 4 degrees a second, repeating every 10 degrees.
        Play.Near(o[5], 0.01, 0, 0, (7.56 * 5) % 10);
        Play.Near(o[6], 0.01, 0, 0, (7.56 * 4) % 10);

        // The ball is put at (-40.2, 40.5) moving right at 2, and a PortalParticle clone's scale
        // is read after 1, 8 and 13 steps.
        string[] portal = Play.Run("step 20", "set GolfBall(Clone) Transform.position -40.2,40.5", "set GolfBall(Clone) Rigidbody2D.velocity 2,0",
            "step 1", "get PortalParticle(Clone) Transform.localScale", "step 7", "get PortalParticle(Clone) Transform.localScale", "step 5",
            "get PortalParticle(Clone) Transform.localScale", "step 20", "get PortalParticle(Clone) GameObject.activeSelf");
        // From 0.7, the scale vector moves 3.5 a second toward full size.
        double first = 0.7 + 0.07 / Math.Sqrt(3);
        // One step moves the length 3.5 × 0.02 = 0.07 along the diagonal, which is 0.07 / √3 ≈
        // 0.040 on each axis.
        Play.Near(portal[0], 0.001, first, first, first);
        Play.Near(portal[1], 0.001, 1, 1, 1);
        // Five steps later it is shrinking again, and 20 more remove it.
        Assert.True(Play.Numbers(portal[2])[0] < 1);
        Assert.StartsWith("error", portal[3]);
    }

    [Fact]
    public void StormKeepsABoltThatReachesTheGroundOrThroughAHoleFadesAndEnds()
    {
        // A storm starts, and three steps later the bolt's goal scale, scale, colour and parent
        // are read. After 1000 steps the storm is over and the cloud has no children.
        string[] o = Play.Run("call Cloud Cloud.SetThunderstorm true", "step 3", "get Planet/Cloud/LightningBolt(Clone) LightningBolt.goalScale",
            "get Planet/Cloud/LightningBolt(Clone) Transform.localScale", "get Planet/Cloud/LightningBolt(Clone) SpriteRenderer.color",
            "get Planet/Cloud/LightningBolt(Clone) LightningBolt.cloud", "step 1000", "get Planet/Cloud Cloud.thunderstorm", "get Planet/Cloud Transform.childCount");
        // The ground is 13 below: along a unit direction the fraction is the distance.
        Play.Near(o[0], 0.0005, 13 * 0.1 + 0.02);
        // By the third step the bolt has reached 1.32 on x and y, with z left at 1.
        Play.Near(o[1], 0.0005, 1.32, 1.32, 1);
        // Fading in at 10 a second, from its second frame.
        Assert.Equal(0.4, Play.Numbers(o[2])[3], 3);
        Assert.Equal(new[] { "Cloud", "false", "0" }, o.Skip(3));

        string[] hole = Play.Run("step 1", "get Planet/GolfHole_1024(Clone) Transform.position", "get Planet/GolfHole_1024(Clone) Transform.eulerAngles");
        float[] h = Play.Numbers(hole[0]);
        // The hole's up axis points at its z rotation plus 90 degrees, in radians here.
        double a = (Play.Numbers(hole[1])[2] + 90) * Math.PI / 180;
        // The cloud is placed 13 out from the hole along that axis and turned to the hole's angle.
        string over = (h[0] + 13 * Math.Cos(a)).ToString(CultureInfo.InvariantCulture) + "," + (h[1] + 13 * Math.Sin(a)).ToString(CultureInfo.InvariantCulture);
        string[] through = Play.Run("step 1", "set Planet/Cloud Transform.position " + over, "set Planet/Cloud Transform.eulerAngles 0,0," + Play.Numbers(hole[1])[2].ToString(CultureInfo.InvariantCulture),
            "call Cloud Cloud.SetThunderstorm true", "step 2", "get Planet/Cloud/LightningBolt(Clone) LightningBolt.goalScale");
        // Past the ground to the hole's bottom, 1.8 further.
        Play.Near(through[0], 0.0005, 14.8 * 0.1 + 0.02);
    }

    [Fact]
    public void FpsLabelShowsTheFrameRateAtTheTopRightOnceASecond()
    {
        string[] o = Play.Run("add Prefabs FramesPerSecond", "step 30", "get - GUI.labels", "step 30", "get - GUI.labels");
        // After 30 steps the label exists but has no text yet.
        Assert.Equal("[[(x:1180, y:10, width:150, height:20), ]]", o[0]);
        // After 60 steps, past one second, it shows 50, the frames in a second of 0.02 steps.
        Assert.Equal("[[(x:1180, y:10, width:150, height:20), FPS: 50]]", o[1]);
    }

    [Fact]
    public void ParticleTestSortsItsRendererToTheBackground()
    {
        string[] o = Play.Run("step 1", "get ParticleTest Renderer.sortingLayerName", "get ParticleTest Renderer.sortingOrder");
        Assert.Equal(new[] { "Background", "-150" }, o);
    }

    [Fact]
    public void SelfDestructFadesTheBallOutAndRemovesIt()
    {
        string[] o = Play.Run("step 5", "call GolfBall(Clone) GolfBall.SelfDestruct", "step 10", "get GolfBall(Clone) SpriteRenderer.color",
            "step 20", "get BallAiming BallAiming.activeBall");
        // After 10 steps the alpha has lost 0.04 in each of nine of them, leaving 0.64.
        Assert.Equal(1 - 9 * 0.04, Play.Numbers(o[0])[3], 3);
        // Twenty steps later the ball is removed, and aiming has no active ball.
        Assert.Equal("null", o[1]);
    }

    [Fact]
    public void TrajectoryBoundsEncloseTheShownDots()
    {
        // Positions of the first four dots, the ones shown for this drag.
        string[] dots = Enumerable.Range(0, 4).Select(i => "get TrajectoryProjector TrajectoryProjector.projectionBullets." + i + ".transform.position").ToArray();
        string[] o = Play.Run(new[] { "step 100", "mouse 0 -1.5", "down", "step 1", "mouse -1.5 -3.5", "step 3",
            "call TrajectoryProjector TrajectoryProjector.GetTrajectoryBounds" }.Concat(dots).ToArray());
        // o[0] is the bounds, and the rest are the four dot positions.
        float[][] p = o.Skip(1).Select(Play.Numbers).ToArray();
        float xMin = p.Min(x => x[0]), xMax = p.Max(x => x[0]), yMin = p.Min(x => x[1]), yMax = p.Max(x => x[1]);
        // The expected Rect string is built from the dots' extremes in the reply's format.
        Assert.Equal(string.Format(CultureInfo.InvariantCulture, "(x:{0}, y:{1}, width:{2}, height:{3})", F(xMin), F(yMin), F(xMax - xMin), F(yMax - yMin)), o[0]);
    }

    /// <summary>
    /// Up to four decimals with a dot separator, as the expected Rect string needs.
    /// </summary>
    private static string F(float f) { return f.ToString("0.####", CultureInfo.InvariantCulture); }
}
