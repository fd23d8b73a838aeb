/// <summary>
/// Message codes counting up by one: CS_ entries 1047 to 1051, SC_ entries 3047 to 3052.
/// </summary>
public enum NetMsgType
{
    CS_Login = 1020 + 27,
    CS_MatchStart,
    CS_TurnReady,
    CS_Play,
    CS_Chat,

    SC_LoginResult = 3020 + 27,
    SC_MatchSuccess,
    SC_TurnStart,
    SC_PlayResult,
    SC_ExitOpponent,
    SC_Chat,
}
