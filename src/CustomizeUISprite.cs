/// <summary>
/// The sprite of a player's pose; poses copy their sprite names from one another.
/// </summary>
public class CustomizeUISprite : UISprite
{
}
