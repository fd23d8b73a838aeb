/*
 * Defines replay subclasses of the message types, so recorded JSON fills the same fields. Only the
 * turn-start variant adds a field: the opponent's next draws.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplayCSChat : CSChat
{

}

public class ReplayCSPlay : CSPlay
{

}

public class ReplayCSTurnReady : CSTurnReady
{

}

public class ReplaySCChat : SCChat
{

}

public class ReplaySCExitOpponent : SCExitOpponent
{

}

public class ReplaySCPlayResult : SCPlayResult
{

}

public class ReplaySCTurnStart : SCTurnStart
{
    public List<TacticCard> OpponentNextDrawCards;
}
