/// <summary>
/// Callbacks a GolfBall sends its listener, each passing that ball.
/// </summary>
public interface IBallEventListener
{
	void OnSleepEnter (GolfBall ball);
	void OnSleepExit (GolfBall ball);
	void OnScore (GolfBall ball);
	void OnWater (GolfBall ball);
}
