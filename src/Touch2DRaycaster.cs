using UnityEngine;

public static class Touch2DRaycaster
{
    /// <summary>
    /// The world point under a screen point, on the plane of the given transform.
    /// </summary>
    public static Vector3 ScreenToWorld(Vector2 screenPosition, Transform on)
    {
        Camera cam = Camera.main;
        float z = Mathf.Abs(cam.transform.position.z - on.position.z);
        return cam.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, z));
    }
}
