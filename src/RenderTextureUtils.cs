/*
 * Renders one transform's hierarchy on its own into a new RenderTexture through a temporary
 * orthographic camera. The root and every child renderer are moved to a reserved layer that the
 * camera alone culls to, and the root is forced active. Their layers and the root's active state
 * are put back after the single render. The caller receives the texture and owns it.
 */
using UnityEngine;

public class RenderTextureUtils {

	/// <summary>
	/// Any other scene object already on this layer is captured as well.
	/// </summary>
	const int EMPTY_LAYER = 31;

	public static RenderTexture CaptureScreen(Vector2 size, Transform root, float distance, int PPM = 72) { 
		return CaptureScreen(size, Vector2.zero, root, distance, PPM);
	}
	
	public static RenderTexture CaptureScreen(Vector2 size, Vector2 offset, Transform root, float distance, int PPM = 72) {

		bool isRootActive = root.gameObject.activeSelf;

		//inactive objects will not render so we need to set this to active  and return it back after render
		root.gameObject.SetActive(true);

		Renderer[] renders = root.GetComponentsInChildren<Renderer>();
		int numOfRenders = renders.Length;
		int rootLayer = root.gameObject.layer;
		// Holds each renderer's original layer, at the same index as in renders, so the restore
		// loop can put it back.
		int[] rendersLayers = new int[renders.Length];
		
		root.gameObject.layer = EMPTY_LAYER;
		for (int i = 0; i < numOfRenders; i++) {
			rendersLayers[i] = renders[i].gameObject.layer;
			renders[i].gameObject.layer = EMPTY_LAYER;
		}

        GameObject renderCamera = new GameObject("Render Camera");
		Vector3 offset3 = new Vector3(offset.x, offset.y, 0);
        // Places the camera distance units behind the root along root.forward, shifted by offset
        // in world x and y, looking the same way the root faces.
        renderCamera.transform.position = root.position + offset3 - root.forward * distance;
        renderCamera.transform.rotation = Quaternion.LookRotation(root.forward, root.up);
        Camera camera = renderCamera.AddComponent<Camera>();
        // int.MinValue sets only bit 31, so the mask matches EMPTY_LAYER.
        camera.cullingMask = int.MinValue;
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 0);
        camera.enabled = false;
        camera.orthographic = true;
        camera.orthographicSize = size.y * 0.5f;
        float aspect = size.x / size.y;
        camera.aspect = aspect;
        // PPM is the texture height in pixels. For example, size (4,2) with PPM 72 gives
        // orthographic size 1, aspect 2 and a 144x72 texture.
        RenderTexture rt = new RenderTexture(Mathf.RoundToInt(PPM * aspect), PPM, 16, RenderTextureFormat.ARGB32);


		camera.targetTexture = rt;
        camera.Render();
        camera.targetTexture = null;
        GameObject.Destroy(renderCamera);


		for (int i = 0; i < numOfRenders; i++) {
			renders[i].gameObject.layer = rendersLayers[i];
		}
		root.gameObject.layer = rootLayer;


		root.gameObject.SetActive(isRootActive);

        return rt;
    }
}
