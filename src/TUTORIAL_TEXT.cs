/// <summary>
/// The first text of each tutorial's pages in the tutorial popup's label list; the pages of a
/// tutorial follow its first (1, 5, 1, 5 and 2 pages).
/// </summary>
public enum TUTORIAL_TEXT
{
	INTRO_01 = 0,
	SELF_SCOUT_01 = 1,
	PVP_PLAY_01 = 6,
	PVP_SCOUT_01 = 7,
	PVP_RESULT_01 = 12,
}
