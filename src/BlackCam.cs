using UnityEngine;

/// <summary>
/// A black camera that covers the screen while levels change.
/// </summary>
public class BlackCam : MonoBehaviour
{
    protected static BlackCam instance;
    protected static bool _visible;

    public static bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            if (instance != null)
                instance.gameObject.SetActive(value);
        }
    }

    void Awake()
    {
        instance = this;
        gameObject.SetActive(_visible);
    }
}
