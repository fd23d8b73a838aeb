/// <summary>
/// Declares shared game enumerations: pitch outcomes, rock-paper-scissors choices, home or away
/// side, match result, tactic card target and use type, and toast event kinds. Members without an
/// explicit value count up by one from the previous member, so inserting a member shifts every
/// later value.
/// </summary>
public enum PitchingResultType
{
    NONE = 0,
    STRIKE,
    BALL,
    FOUR_BALL,
    STRIKE_OUT,
    OUT,
    HIT,
    DOUBLE_HIT,
    TRIPLE_HIT,
    HOMERUN,
    DOUBLE_PLAY,
    INTENTIONAL_WALK,
    PICK_OFF,
    PITCH_OUT,
    SACRIFICE_BUNT,
    HIT_RUN,
    STEAL_BASE,
    FULL_COUNT,
    TWO_STRIKE,
    DEAD_BALL,
    THREE_BALL,
    WILD_PITCH,
    PICK_OFF_FAIL,
    PITCH_OUT_FAIL,
};

public enum RPSType
{
    NONE = 0,
    ROCK,
    PAPPER,
    SECISSOR,
};

public enum TeamType
{
    HOME = 0,
    AWAY,
};

public enum WinLoseDraw
{
    NONE = 0,
    WIN,
    LOSE,
    DRAW,
};

public enum TacticCardTarget
{
    NONE = 0,
    /// <summary>
    /// BATTER follows as 5 and BOTH as 6.
    /// </summary>
    PITCHER = 4,
    BATTER,
    BOTH,
};

public enum TacticCardUseType
{
    NONE = 0,
    /// <summary>
    /// NORMAL follows as 20.
    /// </summary>
    INSTANT = 19,
    NORMAL,
};

public enum ToastEventType
{
    GAME_LOADING = 0,
    TUTORIAL_CATCHER,
    PLAYBALL_TUTORIAL,
    CANCEL,
    GUIDE_TIP,
    MATCH_FAIL,
    NAME_CHANGE,
    VICTORY_OPEN,
    VICTORY_RECEIVE,
    HOMEPLATE,
    PROFILE,
    RANK,
    NOTICE,
    OPTION,
    SHOP,
    FRIEND,
    PLAYBALL_GENERAL,
    MAIN_CARD,
    CARD_LIST,
    REPLAY_MAIN,
    REPLAY_PLAY,
    REPLAY_PAUSE,
    REPLAY_X,
    REPLAY_CLOSE,
    DAILY_1,
};
