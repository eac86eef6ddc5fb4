/// <summary>
/// A platform that lets characters through from below; the physics engine does the one-way part.
/// </summary>
public class OneWayPlatform : CorePlatform
{
}
