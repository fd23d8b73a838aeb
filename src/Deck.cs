/*
 * Holds a deck as a list of units, each pairing an asset code with a slot number. Methods swap two
 * units' slots, replace a unit's code, test whether a code is present, and join the codes into one
 * string in slot order. Each successful edit sets isNeedUpdate.
 */
using System.Collections.Generic;

public class DeckUnit
{
	public string assetCode;
	public int no;
}

public class Deck
{
	public List<DeckUnit> deckUnits;
	public bool isNeedUpdate;

	/// <summary>
	/// Swaps slot numbers only when both codes are found. If either code is missing, nothing
	/// changes. Find takes the first match, so a duplicated code only affects its first unit.
	/// </summary>
	public void ChangeCardIndex(string cardAssetCode1, string cardAssetCode2)
	{
		var deckUnit1 = deckUnits.Find(obj => obj.assetCode == cardAssetCode1);
		var deckUnit2 = deckUnits.Find(obj => obj.assetCode == cardAssetCode2);

		if (deckUnit1 != null && deckUnit2 != null)
		{
			var ownIndex = deckUnit1.no;
			deckUnit1.no = deckUnit2.no;
			deckUnit2.no = ownIndex;
			isNeedUpdate = true;
		}
	}

	public void ChangeCard(string currCardCode, string targetCardCode)
	{
		var deckUnit = deckUnits.Find(obj => obj.assetCode == currCardCode);
		if (deckUnit != null)
		{
			deckUnit.assetCode = targetCardCode;
			isNeedUpdate = true;
		}
	}

	public string GetDeckUnitsStr()
	{
		var retStr = string.Empty;
		// Sorts deckUnits itself in place, not a copy. For example, units (2,"B"), (0,"A"),
		// (1,"C") join to "A,C,B". An empty list gives an empty string.
		deckUnits.Sort((x, y) => x.no.CompareTo(y.no));
		for (var i = 0; i < deckUnits.Count; i ++)
		{
			retStr += deckUnits[i].assetCode;
			if (i != deckUnits.Count - 1)
			{
				retStr += "," ;
			}
		}
		return retStr;
	}

	public bool ExistDeck(string assetCode)
	{
		return deckUnits.Exists(obj => obj.assetCode == assetCode);
	}
}
