using UnityEngine;

/// <summary>
/// The game camera, reachable through instance.
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    public AudioListener audioListener;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// What the orthographic camera sees, as a box in the world.
    /// </summary>
    public Bounds frustumBounds
    {
        get
        {
            Camera cam = GetComponent<Camera>();
            float height = cam.orthographicSize * 2f;
            return new Bounds(transform.position, new Vector3(height * cam.aspect, height, 0f));
        }
    }
}
