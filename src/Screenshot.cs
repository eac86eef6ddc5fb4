/*
 * Static helpers that capture the screen into one shared texture, save textures as JPG and share
 * an image through an Android send intent. Capture frees the previous texture, allocates a
 * screen-sized one and hands a coroutine to Coroutiner. The coroutine hides the game canvas, waits
 * for the frame to finish rendering, reads the pixels, shows the canvas again and passes the
 * texture to the callback. ShareScreenshot saves that shared texture under persistentDataPath and
 * hands it to ShareImage.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class Screenshot {

    /// <summary>
    /// The one texture that Capture fills and Clear destroys; references taken earlier point to a
    /// destroyed object after Clear.
    /// </summary>
    public static Texture2D texture;

    public static void Clear() {
        if(texture != null) {
            MonoBehaviour.Destroy(texture);
            texture = null;
        }
    }

    public static void Capture(System.Action<Texture2D> onComplete) {
        Debug.Log("Capture Screenshot");
        
        Clear();
        // The size is fixed here, so a later change of screen size does not resize this texture.
        texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        Coroutiner.Add(CaptureDelayed(onComplete));
    }

    private static IEnumerator CaptureDelayed(System.Action<Texture2D> onComplete) {

        ScreenControl gameCanvas = CanvasSwitcher.getActiveScreen(CanvasSwitcher.GAME);

        // Hides the game UI so it is left out of the capture.
        gameCanvas.canvas.enabled = false;
		// ReadPixels has to run after rendering for the frame is done, which is why it waits for
		// the end of the frame.
		yield return new WaitForEndOfFrame();
		texture.ReadPixels(new Rect(0, 0, Screen.width, texture.height), 0, 0);
		texture.Apply();

		//remember canvas is always enabled (so i dont have to fix all the ui elements that are using this feature
		gameCanvas.canvas.enabled = true;

		// The callback gets the shared texture itself, which the next Capture or Clear destroys.
		if(onComplete != null) onComplete(texture);
	}

    /// <summary>
    /// Saves the shared texture at the highest JPG quality and does nothing when no capture exists.
    /// </summary>
    public static void SaveTextureAsJPG(string path) {
        if (texture == null) 
			return; 
        byte[] _bytes = texture.EncodeToJPG(100);
        System.IO.File.WriteAllBytes (path, _bytes);
        Debug.Log(string.Format("Saved Screenshot to: {0}", path));
    }

    public static void SaveTextureAsJPG(Texture2D texture, string path) {
        if(texture == null || string.IsNullOrEmpty(path)) return;
        byte[] _bytes = texture.EncodeToJPG(100);
        System.IO.File.WriteAllBytes(path, _bytes);
        Debug.Log(string.Format("Saved Screenshot to: {0}", path));
    }

    public static void ShareScreenshot(string text) {

        Debug.Log("Screenshot.ShareScreenshot: " + text);
        // Any exception, including one from the Android calls, is logged by its message only. The
        // text argument is only logged; the message that is shared is the fixed string below.
        try{
            string imageName = "MimpiDreams.jpg";
            string imageLocation = Application.persistentDataPath + "/" + imageName;

            ShareImage("I was born to be cool! #selfie #mimpidreams Play Mimpi Dreams! http://game.example/play", texture, imageLocation);
        
        }catch(System.Exception e) {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Saves the JPG first so the file exists before the share intent points to it; without a
    /// texture nothing is shared.
    /// </summary>
    public static void ShareImage(string text, Texture2D texture, string location) {
        if(texture == null) return;
        SaveTextureAsJPG(texture, location);

        // These calls go through Unity's Android Java bridge, so they work only in an Android
        // player.
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
         
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
         
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        // Points the intent at the JPG just written by building a file URI from location.
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + location);
        
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), text); //Mail clients require a subject line
        intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");
         
        currentActivity.Call("startActivity", intentObject);
    }
    
}
