/*
 * Checks the golf ball's life on its planet by feeding Play.Run text commands: physics steps,
 * pointer moves and presses, keys, and gets, sets, adds or calls on named objects. It returns one
 * reply per get or value-returning call, in order. Play.Numbers turns a reply into floats, and
 * Play.Near checks one within a tolerance. The expected numbers are worked from a step of 0.02
 * seconds and the planet centred at (0, -12).
 */
using System;
using System.Linq;
using Xunit;

public class BallTests
{
    // The ball rests at (0, -1.5) on the planet centred at (0, -12), with the aiming handle's radius 1.
    private static readonly string[] Rest = { "step 100" };
    /// <summary>
    /// The ball is left 100 steps to settle, then the pointer presses on its resting point for one
    /// step, so a following move drags from the ball.
    /// </summary>
    private static readonly string[] Press = { "step 100", "mouse 0 -1.5", "down", "step 1" };

    [Fact]
    public void PlanetSetsUpItsZoneDragAreasAndAHoleFacingOutward()
    {
        string[] o = Play.Run("step 1", "get Planet/Atmosphere CircleCollider2D.radius", "get Planet/Atmosphere GravZone.mass",
            "get Planet/Atmosphere DragArea.drag", "get Planet/Atmosphere DragArea.isAtmosphere", "get Planet DragArea.drag",
            "get Planet DragArea.isGround", "get Planet/GolfHole_1024(Clone) Transform.position", "get Planet/GolfHole_1024(Clone) Transform.eulerAngles");
        // The replies come in the order asked: atmosphere radius, its GravZone mass, the
        // atmosphere's drag of 0.25 and flag, then the ground's drag of 1.5 and flag.
        Assert.Equal(new[] { "21", "1944810", "0.25", "true", "1.5", "true" }, o.Take(6));
        float[] hole = Play.Numbers(o[6]);
        // Adding 12 makes the hole's position relative to the planet's centre, which puts it on
        // the radius of 10.
        float x = hole[0], y = hole[1] + 12;
        Assert.Equal(10, Math.Sqrt(x * x + y * y), 3);
        // Atan2 gives the outward direction in degrees; 90 comes off because a z rotation of 0
        // leaves an object's up at 90 degrees, so a hole straight above the centre expects 0.
        float outward = (float)(Math.Atan2(y, x) * 180 / Math.PI) - 90;
        // C#'s % keeps the dividend's sign, so the difference is taken mod 360, lifted by 360 and
        // taken mod 360 again: -350 becomes -350, then 10, then 10.
        Assert.Equal(0, Math.Abs(((outward - Play.Numbers(o[7])[2]) % 360 + 360) % 360), 2);
    }

    [Fact]
    public void PlanetSpawnsTheHolePrefabOfItsSize()
    {
        // With the size set to 2048_150, only the hole of that name is spawned, so a get on the
        // default 1024 hole answers with an error line.
        string[] o = Play.Run("set Planet GeneratedPlanet.planetEdtiorSettings.size 2048_150", "step 1",
            "get Planet/GolfHole_2048_150(Clone) GolfHole.enabled", "get Planet/GolfHole_1024(Clone) GolfHole.enabled");
        Assert.Equal("true", o[0]);
        Assert.StartsWith("error", o[1]);
    }

    [Fact]
    public void BallComesToRestOnTheGroundAndShowsTheHandle()
    {
        string[] o = Play.Run("step 40", "get GolfBall(Clone) GolfBall.sleeping", "get GolfBall(Clone) Rigidbody2D.drag", "step 60",
            "get GolfBall(Clone) GolfBall.sleeping", "get GolfBall(Clone) Rigidbody2D.constraints", "get BallAiming BallAiming.angleAwayFromPlanet",
            "get BallAiming BallAiming.fingerAiming.gameObject.activeSelf", "get BallAiming BallAiming.fingerAiming.transform.position");
        // On the ground, not yet still for long enough; its drag is the atmosphere's plus the ground's.
        Assert.Equal(new[] { "false", "1.75", "true", "FreezeAll" }, o.Take(4));
        // 90 degrees puts the ball straight above the planet's centre.
        Play.Near(o[4], 0.1, 90);
        Assert.Equal("true", o[5]);
        // The handle sits on the resting ball, at z -20.
        Play.Near(o[6], 0.01, 0, -1.5, -20);
    }

    [Fact]
    public void DragShowsTheFadingPreviewAndReleaseLaunchesAlongIt()
    {
        string[] o = Play.Run(Press.Concat(new[] { "mouse -1.5 -3.5", "step 1", "get BallAiming BallAiming.launchMagnitude",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.targetPosition", "get TrajectoryProjector TrajectoryProjector.projectionBullets.1.targetPosition",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.spriteRenderer.color", "get TrajectoryProjector TrajectoryProjector.projectionBullets.1.spriteRenderer.color",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.4.gameObject.activeSelf", "get MainCamera FollowCamera.enabled",
            "up", "step 1", "get GolfBall(Clone) Rigidbody2D.velocity", "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.gameObject.activeSelf",
            "get BallAiming BallAiming.fingerAiming.gameObject.activeSelf", "get MainCamera FollowCamera.enabled",
            "step 9", "get GolfBall(Clone) Transform.position", "step 8", "get GolfBall(Clone) Transform.position" }).ToArray());
        // A drag of 2.5 against the handle's 1 to 3.1 gives s = 1.5 / 2.1.
        float magnitude = 3.5f + 13 * 1.5f / 2.1f;
        // 3.5 + 13 × 0.714 gives about 12.79.
        Play.Near(o[0], 0.02, magnitude);
        // Four dots of 1 - i / 4 alpha, the camera held while aiming.
        Assert.Equal(1, Play.Numbers(o[3])[3]);
        Assert.Equal(0.75f, Play.Numbers(o[4])[3]);
        Assert.Equal(new[] { "false", "false" }, o.Skip(5).Take(2));
        // Away from the drag, the preview and handle hidden, the camera following again.
        Play.Near(o[7], 0.02, magnitude * 0.6f, magnitude * 0.8f);
        Assert.Equal(new[] { "false", "false", "true" }, o.Skip(8).Take(3));
        // The first dots stand where the ball is 9 and 17 steps later.
        for (int i = 0; i < 2; i++)
        {
            // o[1] and o[2] are the first two dots, and o[11] and o[12] the ball after 9 and 17
            // more steps; x and y may differ by 0.25 in all.
            float[] dot = Play.Numbers(o[1 + i]), ball = Play.Numbers(o[11 + i]);
            Assert.InRange(Math.Abs(dot[0] - ball[0]) + Math.Abs(dot[1] - ball[1]), 0, 0.25f);
        }
    }

    [Fact]
    public void DragShorterThanTheHandleHidesThePreviewAndLaunchesNothing()
    {
        // The pointer first goes 2 from the ball, past the handle's radius of 1, then back to 0.5
        // inside it, so the release has too short a drag.
        string[] o = Play.Run(Press.Concat(new[] { "mouse -2 -1.5", "step 1", "mouse -0.5 -1.5", "step 1",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.gameObject.activeSelf", "up", "step 1",
            "get GolfBall(Clone) GolfBall.sleeping", "get GolfBall(Clone) Rigidbody2D.velocity", "get MainCamera FollowCamera.enabled" }).ToArray());
        Assert.Equal(new[] { "false", "true", "0, 0", "true" }, o);
    }

    [Fact]
    public void BallAtRestInTheHoleScoresAndANewBallIsTeed()
    {
        string[] hole = Play.Run("step 1", "get Planet/GolfHole_1024(Clone) Transform.position");
        float[] h = Play.Numbers(hole[0]);
        // dx, dy and d give the hole's outward unit direction from the planet's centre, and the
        // drop point lies 0.8 out along it.
        float dx = h[0], dy = h[1] + 12, d = (float)Math.Sqrt(dx * dx + dy * dy);
        string drop = (h[0] + dx / d * 0.8f).ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
            + (h[1] + dy / d * 0.8f).ToString(System.Globalization.CultureInfo.InvariantCulture);
        // This run relies on the hole standing where the first run found it. Two steps let the
        // ball spawn before it is moved, and 200 let it settle.
        string[] o = Play.Run("step 2", "set GolfBall(Clone) Transform.position " + drop, "step 200",
            "get GolfBall(Clone) SpriteRenderer.color", "get GolfBall(Clone) GolfBall.ballEventListener", "get GolfBall(Clone) GolfBall.canSleep",
            "get BallAiming BallAiming.activeBall.transform.position");
        // On scoring, the ball's colour changes, its listener is cleared and it may no longer
        // sleep.
        Assert.Equal(new[] { "SCORE", "1, 0.92157, 0.01569, 1", "null", "false" }, o.Take(4));
        // The newly teed ball starts at the usual resting point.
        Play.Near(o[4], 0.01, 0, -1.5, 0);
    }

    [Fact]
    public void BallWithTwoCollidersIsOverAHoleUntilBothLeaveAndAgainWhenItComesBack()
    {
        // In and out of the cannon planet's opening, a hole trigger, and in again.
        string[] o = Play.Run("step 2", "add GolfBall(Clone) CircleCollider2D", "set GolfBall(Clone) Transform.position 100,-3", "step 1",
            "get GolfBall(Clone) GameObject.layer", "set GolfBall(Clone) Transform.position 100,20", "step 1", "get GolfBall(Clone) GameObject.layer",
            "set GolfBall(Clone) Transform.position 100,-3", "step 1", "get GolfBall(Clone) GameObject.layer");
        // Replies containing "already in" are dropped, leaving three layers: 11 over the opening,
        // 8 once both colliders have left, then 11 again.
        Assert.Equal(new[] { "11", "8", "11" }, o.Where(x => !x.Contains("already in")));
    }

    [Fact]
    public void BallInWaterSplashesSinksBehindItAndIsTeedWhereItLastRested()
    {
        // A gentle shot to the right rolls into the pond; it enters on the 15th step.
        string[] o = Play.Run(Press.Concat(new[] { "mouse -1.2 -1.5", "step 1", "up", "step 15",
            "get WaterParticle(Clone) SpriteRenderer.color", "get - Engine.scene", "step 30", "get GolfBall(Clone) SpriteRenderer.sortingLayerName",
            "get GolfBall(Clone) Rigidbody2D.velocity", "get BallAiming BallAiming.activeBall", "step 50",
            "get BallAiming BallAiming.activeBall.transform.position" }).ToArray());
        Assert.Equal("0.4, 0.7, 1, 1", o[0]);
        // Engine.scene prints a bracketed list of names split by ", ". Trimming and splitting it
        // lets the 50 drops of one splash be counted.
        Assert.Equal(50, o[1].Trim('[', ']').Split(", ").Count(x => x == "WaterParticle(Clone)"));
        Assert.Equal("BehindWater", o[2]);
        float[] v = Play.Numbers(o[3]);
        // Thirty steps on, behind the water, the ball still moves, but slower than 1.25.
        Assert.InRange(Math.Sqrt(v[0] * v[0] + v[1] * v[1]), 0.01, 1.25);
        // Fifty steps later a new ball stands where the sunk one last rested.
        Play.Near(o[5], 0.01, 0, -1.5, 0);
    }

    [Fact]
    public void DebugKeysTeeANewBallAndPushTheRestingOne()
    {
        string[] o = Play.Run(Rest.Concat(new[] { "key Alpha2", "step 1", "keyup Alpha2", "get GolfBall(Clone) Rigidbody2D.velocity",
            "key Alpha3", "step 1", "get BallAiming BallAiming.activeBall.transform.position", "get GolfBall(Clone) GolfBall.canSleep" }).ToArray());
        // A force of 200 for one step of 0.02 against the planet's pull of 10, less the ground's and
        // atmosphere's drag.
        Play.Near(o[0], 0.002, 4 / 1.035f, 3.8f / 1.035f);
        // After Alpha3 the active ball stands at the origin, and the GolfBall(Clone) read reports
        // canSleep false.
        Play.Near(o[1], 0.01, 0, 0, 0);
        Assert.Equal("false", o[2]);
    }
}
