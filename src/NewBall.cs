/// <summary>
/// The ball of the field's players: struck along the curve as Ball is, and put away when a
/// fielder catches it.
/// </summary>
public class NewBall : Ball
{
	public void OnCatched()
	{
		Init();
	}
}
