/// <summary>
/// Whom a tactic card acts on; the value picks the label and the colour of the info popup.
/// </summary>
public enum CARD_TARGET
{
	ALL = 0,
	BATTER,
	PITCHER,
}
