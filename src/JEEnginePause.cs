/// <summary>
/// A global flag for a paused engine; Host.LoadScene clears it.
/// </summary>
public static class JEEnginePause
{
    public static bool SystemPaused;
}
