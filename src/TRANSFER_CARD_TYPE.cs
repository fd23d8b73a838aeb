/// <summary>
/// A tactic card's kind as its info popup shows it; 0 is left for a card of neither kind.
/// </summary>
public enum TRANSFER_CARD_TYPE
{
	NORMAL = 1,
	INSTANT,
}
