/// <summary>
/// Main menu intro animation stages in order: start, fade in, then UI entry.
/// </summary>
public enum Main_Menu_Animation_Stage{
    Start = 0,
    FadeIn = 1,
    Enter_UI = 2,
}
