/*
 * Forwards two properties of Unity's tvOS Remote as get and set pairs that read and write it
 * directly, with no state here.
 */
using UnityEngine.tvOS;

/// <summary>
/// The Apple TV remote's settings.
/// </summary>
public static class MPIAppleTVInput
{
    public static bool AppleTVRemoteTouchesEnabled
    {
        get { return Remote.touchesEnabled; }
        set { Remote.touchesEnabled = value; }
    }

    public static bool AppleTVReportAbsoluteDpadValues
    {
        get { return Remote.reportAbsoluteDpadValues; }
        set { Remote.reportAbsoluteDpadValues = value; }
    }
}
