/// <summary>
/// Declares inning halves, TOP 0 and BOTTOM 1, and the lv/cnt pair.
/// </summary>
public enum InningMode
{
    TOP = 0,
    BOTTOM,
};

public struct LvCnt
{
    public int lv;
    public int cnt;
};
