/*
 * Starts the example in a fresh process for each run, drives it with typed step, set and get
 * commands, and checks how the golf ball is pulled. It checks landing on the planet, falling
 * inside the atmosphere's zone, and the capped inverse-fourth-power pull outside every zone.
 */
using Xunit;

public class GravityTests
{
    [Fact]
    public void TeedBallFallsOntoThePlanetAndTakesItsAtmosphereAsItsZone()
    {
        string[] output = Play.Run("step 100", "get GolfBall(Clone) Transform.position", "get GolfBall(Clone) GravBody.mvpForce.gravZone");
        // The planet's surface is at y -2 and the ball's radius is 0.5.
        Play.Near(output[0], 0.01, 0, -1.5, 0);
        Assert.Equal("Atmosphere", output[1]);
    }

    [Fact]
    public void BodyInsideTheAtmosphereFallsTowardTheCentreWithTheZonesAcceleration()
    {
        string[] output = Play.Run("step 5", "get GolfBall(Clone) Rigidbody2D.velocity", "step 1", "get GolfBall(Clone) Rigidbody2D.velocity",
            "get GolfBall(Clone) GravBody.mvpForce.magnitude");
        float[] v1 = Play.Numbers(output[0]), v2 = Play.Numbers(output[1]);
        // Straight down toward the centre at (0, -12), at 10 less the atmosphere's drag.
        Assert.Equal(0, v2[0], 2);
        // The change in vertical speed over one 0.02 step, divided by 0.02, gives the
        // acceleration, which drag keeps between 9 and 10.
        Assert.InRange((v1[1] - v2[1]) / 0.02f, 9, 10.001f);
        Assert.Equal("10", output[2]);
    }

    [Fact]
    public void BodyOutsideEveryZoneIsPulledByTheInverseFourthPowerCappedAt100()
    {
        // The shrunk atmosphere's radius is 21, so its zone's mass is 10 * 21^4.
        string[] far = Play.Run("step 1", "set GolfBall(Clone) Transform.position 0,30", "step 3", "get GolfBall(Clone) GravBody.mvpForce.magnitude",
            "get GolfBall(Clone) Transform.position");
        // The ball's x stays 0, so its height plus 12 is its distance from the centre.
        float distance = Play.Numbers(far[1])[1] + 12;
        // At a distance of 42, for example, the expected pull is 10 * (21 / 42)^4 = 0.625.
        Assert.Equal(10 * System.Math.Pow(21 / distance, 4), Play.Numbers(far[0])[0], 2);

        // With a huge planet mass the pull goes past the cap, so it prints as 100.
        string[] heavy = Play.Run("set Planet GeneratedPlanet.mass 1000000000", "step 1", "set GolfBall(Clone) Transform.position 0,30", "step 3",
            "get GolfBall(Clone) GravBody.mvpForce.magnitude", "get GolfBall(Clone) GravBody.mvpForce.gravZone");
        Assert.Equal(new[] { "100", "Atmosphere" }, heavy);
    }
}
