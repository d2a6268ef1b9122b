using System;
using System.Linq;
using Xunit;

public class WorldTests
{
    // The crate rests on the first planet at 135 degrees, at (-7.57, -4.43).
    private static readonly string[] Grab = { "step 100", "mouse -7.57 -4.43", "down", "step 1" };

    [Fact]
    public void GrabbedCrateFollowsThePointerAndIsLetGoTowardIt()
    {
        string[] o = Play.Run(Grab.Concat(new[] { "get Crate SpriteRenderer.color", "get Crate GameObject.layer", "mouse -9 1", "step 50",
            "get Crate Transform.position", "get Crate Transform.eulerAngles", "get GrabParticles Transform.position", "up", "step 1",
            "get Crate Rigidbody2D.velocity", "get Crate SpriteRenderer.color", "get Crate GameObject.layer", "get Crate GravBody.grabbed" }).ToArray());
        Assert.Equal(new[] { "1, 1, 1, 0.6", "14" }, o.Take(2));
        // Lifted half its width and a margin off the pointer, away from the planet, with a bob.
        float[] c = Play.Numbers(o[2]);
        double nx = -9, ny = 13, n = Math.Sqrt(nx * nx + ny * ny);
        Assert.InRange(Math.Sqrt(Math.Pow(c[0] - (-9 + nx / n * 0.6), 2) + Math.Pow(c[1] - (1 + ny / n * 0.6), 2)), 0, 0.3);
        // Square to the surface, give or take the float of 3 degrees.
        Assert.InRange(Math.Abs(Math.IEEERemainder(Play.Numbers(o[3])[2] - Math.Atan2(ny, nx) * 180 / Math.PI, 90)), 0, 3.1);
        Play.Near(o[4], 0.001, -9, 1, 0);
        float[] v = Play.Numbers(o[5]);
        Assert.InRange(v[0] * (-9 - c[0]) + v[1] * (1 - c[1]), 0, 100);
        Assert.InRange(Math.Sqrt(v[0] * v[0] + v[1] * v[1]), 0.1, 10);
        Assert.Equal(new[] { "1, 1, 1, 1", "8", "false" }, o.Skip(6));
    }

    [Fact]
    public void CrateReleasedOverABodyRisesUntilClearThenLetsGo()
    {
        string[] o = Play.Run(Grab.Concat(new[] { "mouse 0 -1.5", "step 60", "get Crate Grabbable.canRelease", "up", "step 1",
            "get Crate Grabbable.returning", "get Crate GravBody.grabbed", "step 13", "get Crate Grabbable.returning", "get Crate GravBody.grabbed",
            "get Crate Transform.position" }).ToArray());
        Assert.Equal(new[] { "false", "true", "true", "false", "false" }, o.Take(5));
        // Clear of the ball resting at (0, -1.5).
        Assert.True(Play.Numbers(o[5])[1] > -0.5f);
    }

    [Fact]
    public void BodyEnteringAPortalLeavesTheLinkedOneWithTheCamera()
    {
        // PortalA at (-40, 40) leads to PortalB, turned 270 at (115, -12) beside the cannon planet.
        string[] o = Play.Run("step 20", "set GolfBall(Clone) Transform.position -40.2,40.5", "set GolfBall(Clone) Rigidbody2D.velocity 2,0", "step 1",
            "get GolfBall(Clone) Transform.position", "get GolfBall(Clone) Rigidbody2D.velocity", "get MainCamera Transform.position",
            "get MainCamera Transform.eulerAngles", "get PortalParticle(Clone) Transform.position", "step 30", "get GolfBall(Clone) Transform.position");
        // Across the opening the offset stays; the speed through it is raised to 5.
        Play.Near(o[0], 0.01, 114.5, -12, 0);
        Play.Near(o[1], 0.01, 0.16, 5);
        // The camera jumps with it and turns to the exit's planet.
        Play.Near(o[2], 0.1, 114.5, -12, -50);
        Play.Near(o[3], 0.01, 0, 0, 270);
        Play.Near(o[4], 0.01, -40, 40.5, 0);
        // Not sent back.
        Assert.True(Play.Numbers(o[5])[0] > 100);
    }

    [Fact]
    public void ExitWithStraightVelocityCentresTheBodyAndSendsItOutAtItsFixedSpeed()
    {
        string[] o = Play.Run("set PortalB Portal.straightVelocity true", "set PortalB Portal.fixedVelocity 8", "set PortalB Portal.centerPosition true",
            "step 20", "set GolfBall(Clone) Transform.position -40.2,40.5", "set GolfBall(Clone) Rigidbody2D.velocity 2,0", "step 1",
            "get GolfBall(Clone) Transform.position", "get GolfBall(Clone) Rigidbody2D.velocity");
        Play.Near(o[0], 0.01, 115, -12, 0);
        Play.Near(o[1], 0.01, 0, 8);
    }

    [Fact]
    public void FlippedExitMirrorsTheVelocity()
    {
        // First beside PortalB, inside the cannon planet's zone, then into it.
        string[] o = Play.Run("step 20", "set GolfBall(Clone) Transform.position 118,-12.2", "step 1", "set GolfBall(Clone) Transform.position 115,-12.2",
            "set GolfBall(Clone) Rigidbody2D.velocity 1,2", "step 1",
            "get GolfBall(Clone) Transform.position", "get GolfBall(Clone) Rigidbody2D.velocity");
        Play.Near(o[0], 0.05, -40, 40, 0);
        // Through the opening at 5, mirrored along PortalA's own axis, so out of its flipped face; the
        // sideways 0.2 left after a step's pull of 40 is not mirrored.
        Play.Near(o[1], 0.01, -5, -0.2 / 1.005);
    }

    [Fact]
    public void ClickedSignOpensItsPanelFadesItsGlowAndHideTumblesThePanelAway()
    {
        string[] o = Play.Run("step 100", "mouse -4.65 -2.03", "down", "step 1", "up", "get SignCanvas/SignImage/SignText Text.text",
            "get Sign Animator.enabled", "get Sign/Glow SpriteGlow.enabled", "step 40", "get SignCanvas/SignImage Transform.localPosition",
            "get SignCanvas/SignImage Transform.localScale", "get GUICanvas CanvasGroup.alpha", "get Sign Sign.mark",
            "call SignCanvas SignCanvas.Hide", "step 10", "get SignCanvas/SignImage Transform.localPosition", "step 100", "get SignCanvas GameObject.activeSelf");
        Assert.Equal(new[] { "Mind the water", "false", "false" }, o.Take(3));
        Assert.Equal(new[] { "-10.7, 0, 0", "0.22, 0.22, 1", "0", "null" }, o.Skip(3).Take(4));
        Play.Near(o[7], 0.01, -10.7, -150, 0);
        Assert.StartsWith("error", o[8]);
    }

    [Fact]
    public void RocketThrustsAndTurnsWithItsKeysShowingItsBoosters()
    {
        string[] o = Play.Run("step 5", "key W", "step 50", "get Rocket Rocket.forwardBooster.activeSelf", "get Rocket Rocket.backBooster.activeSelf",
            "keyup W", "get Rocket Rigidbody2D.velocity", "key A", "step 25", "keyup A", "get Rocket Rocket.leftBooster.activeSelf",
            "get Rocket Rigidbody2D.angularVelocity", "step 1", "get Rocket Rocket.leftBooster.activeSelf");
        Assert.Equal(new[] { "true", "false" }, o.Take(2));
        // 115 along its up for 49 fixed steps, its mass 1.
        Play.Near(o[2], 0.05, 0, 115 * 49 * 0.02);
        Assert.Equal("true", o[3]);
        Assert.True(Play.Numbers(o[4])[0] > 0);
        Assert.Equal("false", o[5]);
    }

    [Fact]
    public void BallOnAFlatGravityPlatformIsPulledToItAndTheCameraTurnsToIt()
    {
        string[] o = Play.Run("step 2", "set GolfBall(Clone) GravBody.groundDragModifier 2", "set GolfBall(Clone) Transform.position 15,-5",
            "step 200", "get GolfBall(Clone) GravBody.isOnFlatGravity", "get GolfBall(Clone) GravBody.mvpForce.gravZone",
            "get GolfBall(Clone) Rigidbody2D.drag", "get MainCamera Transform.eulerAngles", "get GolfBall(Clone) Transform.position",
            "get Planet/Platform DragArea.drag", "get Planet/Platform DragArea.isGround", "get Planet/Platform FlatGravity.acceleration",
            "get Planet/Rock DragArea.drag", "get Planet/Rock DragArea.isGround");
        // The atmosphere's 0.25 and the platform's ground drag of 1.5, doubled.
        Assert.Equal(new[] { "true", "Atmosphere", "3.25" }, o.Take(3));
        // Square to the platform, turned -60, rather than to the ball's own line to the centre.
        Play.Near(o[3], 0.5, 0, 0, 300);
        float[] ball = Play.Numbers(o[4]);
        Assert.True(Math.Abs(Math.Atan2(ball[1] + 12, ball[0]) * 180 / Math.PI - 90 + 360 - 300) > 10);
        Assert.Equal(new[] { "1.5", "true", "10", "1.5", "true" }, o.Skip(5));
    }
}
