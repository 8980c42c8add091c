/// <summary>
/// Holds the damage type: either a normal hit or a headshot.
/// </summary>
public static class Globals
{
    public enum DamageType { Normal, Headshot }
}
