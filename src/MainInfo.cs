/// <summary>
/// Carries two integer notification counters, one for the postbox and one for friend requests.
/// </summary>
public class MainInfo
{
	public int postboxNoti;
	public int friendReqNoti;
}
