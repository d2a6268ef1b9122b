/*
 * Checks how the main camera and the GUI size, follow, zoom, orbit, flip and turn, driving the
 * scene with Play.Run commands and reading positions, angles and sizes back as text. Distance
 * gives how far a returned point lies from an x and y, ignoring z. Most tests measure against the
 * planet centre at (0, -12) or the cannon's pivot at (100, -1.4).
 */
using System;
using System.Linq;
using Xunit;

public class CameraTests
{
    private static float Distance(string a, float x, float y)
    {
        float[] p = Play.Numbers(a);
        return (float)Math.Sqrt((p[0] - x) * (p[0] - x) + (p[1] - y) * (p[1] - y));
    }

    [Fact]
    public void ViewIsSizedFromTheScreensHeightInCentimetres()
    {
        // 720 pixels at 96 dpi are 19.05 cm tall.
        string[] o = Play.Run("get MainCamera Camera.orthographicSize", "get MainCamera FollowCamera.defaultSize",
            "get GUICanvas CanvasScaler.scaleFactor", "get MainCamera Antialiasing.enabled");
        // 720 / 96 inches × 2.54 is 19.05 cm, so the expected size is 2.46 × 19.05 / 2, about
        // 23.43.
        Play.Near(o[0], 0.001, 2.46 * 19.05 / 2);
        Assert.Equal("16", o[1]);
        // 96 × 0.002604 + 0.45 comes to about 0.70.
        Play.Near(o[2], 0.0001, 96 * 0.002604 + 0.45);
        Assert.Equal("false", o[3]);
    }

    [Fact]
    public void FollowingLooksPastTheBallTurnsWithItsPlanetAndZoomsWithItsSpeed()
    {
        // The ball dropped at (6, -1.6) has 300 steps to roll and rest. It is then freed and
        // thrown upward at 30 to test the zoom.
        string[] o = Play.Run("step 2", "set GolfBall(Clone) Transform.position 6,-1.6", "step 300", "get GolfBall(Clone) Transform.position",
            "get MainCamera Transform.position", "get MainCamera Transform.eulerAngles", "get MainCamera Camera.orthographicSize",
            "set GolfBall(Clone) Rigidbody2D.constraints None", "set GolfBall(Clone) Rigidbody2D.velocity 0,30", "step 20", "get MainCamera Camera.orthographicSize");
        float[] ball = Play.Numbers(o[0]);
        // The position relative to the planet centre, and its length.
        float dx = ball[0], dy = ball[1] + 12, d = (float)Math.Sqrt(dx * dx + dy * dy);
        // 1.5 past the resting ball, away from the planet, the planet below.
        Play.Near(o[1], 0.05, ball[0] + dx / d * 1.5, ball[1] + dy / d * 1.5, -50);
        // eulerAngles run from 0 to 360, so the outward angle less 90 is lifted by 360; that angle
        // puts the planet below.
        Play.Near(o[2], 0.5, 0, 0, Math.Atan2(dy, dx) * 180 / Math.PI - 90 + 360);
        // At rest the view keeps its default size of 16.
        Assert.Equal("16", o[3]);
        // Twenty steps into the throw at 30, the size has grown to between 20 and 30.
        Assert.InRange(Play.Numbers(o[4])[0], 20, 30);
    }

    [Fact]
    public void DragOrbitsAroundThePlanetCoastsAndStaysUntilTheNextShot()
    {
        // A sweep from (0, 0) to (9, 0) between scroll start and end orbits, coasts 100 steps and
        // waits 100 more. A sweep from (0, 3) down to (0, -9) then zooms, and Alpha3 tees a new
        // ball.
        string[] o = Play.Run("step 100", "mouse 0 0", "call MainCamera CameraManager.OnFingerScrollStart", "step 1", "mouse 3 0", "step 1",
            "mouse 6 0", "step 1", "mouse 9 0", "step 1", "get MainCamera Transform.position", "call MainCamera CameraManager.OnFingerScrollEnd",
            "step 100", "get MainCamera Transform.position", "get MainCamera FollowCamera.velocitySystem.hasVelocity", "step 100",
            "get MainCamera Transform.position", "mouse 0 3", "call MainCamera CameraManager.OnFingerScrollStart", "step 1", "mouse 0 -3", "step 1",
            "mouse 0 -9", "step 1", "call MainCamera CameraManager.OnFingerScrollEnd", "step 100", "get MainCamera Camera.orthographicSize",
            "get MainCamera FollowCamera.userSize", "key Alpha3", "step 100", "get MainCamera Transform.position");
        // Round the planet's centre at its distance of 12, further after the release, then still.
        Assert.Equal(12, Distance(o[0], 0, -12), 1);
        Assert.Equal(12, Distance(o[1], 0, -12), 1);
        Assert.True(Distance(o[1], 0, 0) > Distance(o[0], 0, 0) + 1);
        // hasVelocity is false after the coast, and o[3], read 100 steps later, equals o[1].
        Assert.Equal(new[] { "false", o[1] }, o.Skip(2).Take(2));
        // A downward drag zooms within 8..18 and keeps it as the player's zoom.
        Assert.Equal(o[4], o[5]);
        Assert.InRange(Play.Numbers(o[4])[0], 8, 18);
        // Differing from the default 16 shows the drag changed the zoom.
        Assert.NotEqual("16", o[4]);
        // A new ball lets the camera follow again.
        Assert.InRange(Distance(o[6], 0, 0), 0, 1);
    }

    [Fact]
    public void DragInCannonAimingOrbitsThePivotWithinItsRangeAndProjectsAgain()
    {
        // The ball is moved over the cannon's opening and left 285 steps before the sweep from
        // (100, 20) to (120, 0).
        string[] o = Play.Run("step 2", "set GolfBall(Clone) Transform.position 100,0", "step 285", "mouse 100 20",
            "call MainCamera CameraManager.OnFingerScrollStart", "step 1", "mouse 110 10", "step 1", "mouse 120 0", "step 1",
            "call MainCamera CameraManager.OnFingerScrollEnd", "get MainCamera Transform.position", "get MainCamera Camera.orthographicSize",
            "get TrajectoryProjector TrajectoryProjector.projectionBullets.0.transform.localScale", "step 60", "get MainCamera Transform.position",
            "get MainCamera Camera.orthographicSize");
        // The pivot is at (100, -1.4); the view's size is the distance plus 10, capped at 72 out.
        float near = Distance(o[0], 100, -1.4f), far = Distance(o[3], 100, -1.4f);
        // Right after the drag, the size is the camera's distance from the pivot plus 10.
        Play.Near(o[1], 0.01, near + 10);
        Assert.True(far > near);
        // Sixty steps on it has coasted to the cap: 72 out gives 72 + 10 = 82.
        Play.Near(o[4], 0.01, 82);
        Assert.Equal(72, far, 1);
        // The dots are laid again at the zoom's scale, 8 at most.
        Play.Near(o[2], 0.001, 0.55 * 8, 0.55 * 8, 8);
    }

    [Fact]
    public void FlipTurnsTheViewToTheDevicesAngleAndBlocksFurtherClicks()
    {
        // The device turns to LandscapeRight and the flip button at (8, 4) is clicked. A second
        // click is tried ten steps into the flip.
        string[] o = Play.Run("step 100", "orientation LandscapeRight", "step 1", "mouse 8 4", "down", "step 1", "up", "step 10",
            "get MainCamera Transform.eulerAngles", "get FlipButton FlipButton.flipping", "down", "step 1", "up", "step 29",
            "get MainCamera Transform.eulerAngles", "get FlipButton FlipButton.flipping");
        // 270 degrees a second toward 180, then done.
        Play.Near(o[0], 0.5, 0, 0, 11 * 0.02 * 270);
        Assert.Equal("true", o[1]);
        // 41 steps would give 221 degrees, so the view has stopped at 180, and the second click
        // neither restarted nor reversed it.
        Play.Near(o[2], 0.1, 0, 0, 180);
        Assert.Equal("false", o[3]);
    }

    [Fact]
    public void GuiTurnsToTheDeviceOrientationWithinASecond()
    {
        string[] o = Play.Run("step 10", "orientation Portrait", "step 3", "get GUICanvas/GUIElement Transform.localEulerAngles", "step 50",
            "get GUICanvas/GUIElement Transform.localEulerAngles", "orientation PortraitUpsideDown", "step 50", "get GUICanvas/GUIElement Transform.localEulerAngles");
        // Faster each frame: 0, 7.2 and 14.4 degrees in the first three.
        Play.Near(o[0], 0.01, 0, 0, 21.6);
        // Fifty steps later the GUI stands at 90 for Portrait, and PortraitUpsideDown brings it to
        // 270.
        Play.Near(o[1], 0.01, 0, 0, 90);
        Play.Near(o[2], 0.01, 0, 0, 270);
    }

    [Fact]
    public void DebugCamerasMoveWithTheArrowsAndLockOnTheirTarget()
    {
        // Right and up held for 50 steps, one second, move the camera 10 along the diagonal, √50
        // on each axis. The lock-on camera set at z -7 takes the ball's x and y but keeps its z.
        string[] o = Play.Run("add GUICanvas ArrowsCamera", "key RightArrow", "key UpArrow", "step 50", "get GUICanvas Transform.position",
            "add Prefabs LockOnCamera", "set Prefabs LockOnCamera.target GolfBall(Clone)", "set Prefabs Transform.position 0,0,-7", "step 30",
            "get Prefabs Transform.position", "get GolfBall(Clone) Transform.position");
        Play.Near(o[0], 0.001, Math.Sqrt(50), Math.Sqrt(50), 0);
        float[] ball = Play.Numbers(o[2]);
        Play.Near(o[1], 0.001, ball[0], ball[1], -7);
    }
}
