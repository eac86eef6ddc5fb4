/*
 * Each frame, shows or hides the debug overlay to match SaveManager.debugMode. While a scene is
 * loaded, it writes the loaded level's name and the current respawn checkpoint's name into the
 * label, separated by pipes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasDebugUI : MonoBehaviour
{
    public Text debugLabel;
    public Transform debugRoot;

    void Update()
    {
        if (SaveManager.debugMode)
        {
            // The activeSelf checks mean SetActive runs only when the state has to change, not on
            // every frame.
            if (!debugRoot.gameObject.activeSelf)
            {
                debugRoot.gameObject.SetActive(true);
            }
            if (Melderel.SceneManager.loadedScene != null)
            {
                var levelName = string.Empty;
                if (Melderel.SceneManager.loadedScene != null)
                {
                    levelName = Melderel.SceneManager.loadedScene.level.name;
                }
                
                var respawnName = string.Empty;
                if (Melderel.SceneManager.respawnCheckpoint != null)
                {
                    respawnName = Melderel.SceneManager.respawnCheckpoint.name;
                }
                debugLabel.text = levelName + " | " + respawnName + " | v1.91";
            }
        }
        else
        {
            if (debugRoot.gameObject.activeSelf)
            {
                debugRoot.gameObject.SetActive(false);
            }
        }
    }
}
