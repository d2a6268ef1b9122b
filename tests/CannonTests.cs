/*
 * Checks the cannon planet's sequence: a ball dropped over the opening is captured, the controls
 * switch from ball aiming to the cannon's, and the barrel is turned and fired. The ball is then
 * followed and can be shot again. Capture and AimAndFire are shared command prefixes, and each
 * Play.Run replays them from the start, so later checks extend the same sequence rather than
 * continue a run.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

public class CannonTests
{
    // The ball dropped over the cannon planet's opening falls into the barrel.
    private static readonly string[] Capture = { "step 2", "set GolfBall(Clone) Transform.position 100,0", "step 40" };

    /// <summary>
    /// Turns one way for 500 steps, reads the local target angle, turns back for 150, reads the
    /// aiming angle, fires and steps once. Those two calls give the first two replies after it.
    /// </summary>
    private static readonly string[] AimAndFire = { "step 245", "call CannonAiming CannonAiming.OnTurnLeft false", "step 500",
        "call Cannon Cannon.GetLocalTargetAngle", "call CannonAiming CannonAiming.OnTurnLeft true", "call CannonAiming CannonAiming.OnTurnRight false",
        "step 150", "call CannonAiming CannonAiming.OnTurnRight true", "call Cannon Cannon.GetAimingAngle", "call CannonAiming CannonAiming.OnFire", "step 1" };

    [Fact]
    public void CapturedBallIsAimedFiredFollowedAndShotAgainFromWhereItRests()
    {
        string[] o = Play.Run(Capture.Concat(new[] { "get GolfBall(Clone) GravBody.isInCannon", "step 45", "get Controls Controls.state",
            "get Controls Controls.ballAiming.gameObject.activeSelf", "get CannonAiming GameObject.activeSelf", "get MainCamera CannonAimingCamera.enabled",
            "get CannonAiming/CannonAimingElements/Fire SpriteRenderer.color", "step 200", "get Cannon Transform.localPosition", "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.targetPosition",
            "get CannonAiming Transform.position", "call CannonAiming CannonAiming.OnTurnLeft false", "step 50", "call CannonAiming CannonAiming.OnTurnLeft true",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.targetPosition" }).ToArray());
        Assert.Equal(new[] { "true", "Cannon", "false", "true", "true" }, o.Take(5));
        // The controls have faded in, as the cannon rises to 3.8.
        Assert.Equal("1, 1, 1, 1", o[5]);
        Assert.Equal("0, 3.8, 0", o[6]);
        // The preview follows the turn; the controls sit on the barrel's pivot.
        Assert.NotEqual(o[7], o[9]);
        Assert.Equal("100, -1.4, -30", o[8]);

        string[] fired = Play.Run(Capture.Concat(AimAndFire).Concat(new[] { "get GolfBall(Clone) Rigidbody2D.velocity", "get Controls Controls.state",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.gameObject.activeSelf", "get MainCamera CannonFollowCamera.enabled",
            "get Controls Controls.cannonAiming.elements.alpha", "step 400", "get MainCamera FollowCamera.enabled", "call MainCamera CameraManager.IsTarget GolfBall(Clone)", "get Cannon Cannon.state",
            "get GolfBall(Clone) Transform.position" }).ToArray());
        // Never past 80 degrees; launched along the barrel at 25, less one step of pull and drag.
        Assert.Equal("80", fired[0]);
        // The aiming angle in degrees, converted to radians.
        double angle = double.Parse(fired[1], CultureInfo.InvariantCulture) * Math.PI / 180;
        float[] v = Play.Numbers(fired[2]);
        // The planet's centre at (100, -12) lies straight below the pivot, so one step of pull
        // changes only y. x is 25 cos(angle) shrunk by 1 + 0.25 × 0.02 = 1.005.
        Assert.Equal(25 * Math.Cos(angle) / 1.005, v[0], 1);
        // Followed again on landing, the ball is the camera's target, as a portal jump needs.
        Assert.Equal(new[] { "Ball", "false", "true", "0", "true", "true", "IsIn" }, fired.Skip(3).Take(7));

        // From where it rests, the next shot launches as usual.
        float[] rest = Play.Numbers(fired[10]);
        // Offsets from the cannon planet's centre give the outward unit direction at the rest
        // point.
        float dx = rest[0] - 100, dy = rest[1] + 12, d = (float)Math.Sqrt(dx * dx + dy * dy);
        string at = "mouse " + rest[0].ToString(CultureInfo.InvariantCulture) + " " + rest[1].ToString(CultureInfo.InvariantCulture);
        // The pointer presses on the ball, then pulls 2 toward the planet.
        string pull = "mouse " + (rest[0] - dx / d * 2).ToString(CultureInfo.InvariantCulture) + " " + (rest[1] - dy / d * 2).ToString(CultureInfo.InvariantCulture);
        string[] next = Play.Run(Capture.Concat(AimAndFire).Concat(new[] { "step 400", at, "down", "step 1", pull, "step 1", "up", "step 1",
            "get GolfBall(Clone) Rigidbody2D.velocity" }).ToArray());
        float[] nv = Play.Numbers(next.Last());
        // A drag of 2 against the handle's 1 to 3.1 gives s = 1 / 2.1, so the speed is 3.5 + 13 /
        // 2.1, about 9.69.
        Assert.Equal(3.5 + 13 / 2.1, Math.Sqrt(nv[0] * nv[0] + nv[1] * nv[1]), 2);
    }

    [Fact]
    public void BallLeavingTheCannonBeforeItFiresSendsItBackAndGivesBackBallAiming()
    {
        // After 45 steps in the barrel, the ball is moved up to (100, 3), out of it.
        string[] o = Play.Run(Capture.Concat(new[] { "step 45", "set GolfBall(Clone) Transform.position 100,3", "step 1", "get Controls Controls.state",
            "get Controls Controls.ballAiming.gameObject.activeSelf", "get Cannon Cannon.state", "get GolfBall(Clone) GravBody.isInCannon" }).ToArray());
        // Control returns to ball aiming, the cannon goes back to GoIn, and the ball no longer
        // counts as in it.
        Assert.Equal(new[] { "Ball", "true", "GoIn", "false" }, o);
    }
}
