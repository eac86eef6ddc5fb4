/*
 * Tracks one additively loaded level scene at a time in static fields. LoadSceneAsync makes a
 * holder object, waits for the scene, then records the holder with its respawn checkpoint and guid
 * and calls the handler. UnloadScene releases the scene and holder and clears loadedScene and
 * respawnCheckpoint but not lastLoadedSceneUID, which only ResetLastLoadedScene clears.
 * ContinueAsPremium uses both to reload the current level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Melderel
{
    /// <summary>
    /// The loaded level: one object per level, made when the level loads.
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public enum GameType
        {
            STORY,
            CHALLENGE
        }

        public delegate void OnAddSceneDelegate(SceneManager scene);

        public LevelAsset level;
        public bool debugGame;

        public static SceneManager loadedScene;
        public static CheckpointAsset respawnCheckpoint;
        public static string lastLoadedSceneUID;
        public static GameType gameType;
        public static OnAddSceneDelegate OnAddSceneHandler;

        /// <summary>
        /// Loads the level's scene, then makes it the loaded one and tells OnAddSceneHandler.
        /// </summary>
        public static IEnumerator LoadSceneAsync(LevelAsset level, CheckpointAsset checkpoint)
        {
            // The holder exists during the wait, but loadedScene is not set to it until the load
            // finishes.
            SceneManager scene = new GameObject(level.name, typeof(SceneManager)).GetComponent<SceneManager>();
            scene.level = level;
            yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level.levelSceneName, LoadSceneMode.Additive);

            loadedScene = scene;
            respawnCheckpoint = checkpoint;
            lastLoadedSceneUID = level.guid;
            if (OnAddSceneHandler != null)
                OnAddSceneHandler(scene);
        }

        public static void UnloadScene()
        {
            if (loadedScene != null)
            {
                // The unload is started but not waited for; the holder is destroyed at once.
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(loadedScene.level.levelSceneName);
                Destroy(loadedScene.gameObject);
            }
            loadedScene = null;
            respawnCheckpoint = null;
        }

        public static void StartGame()
        {
            Time.timeScale = 1f;
            BlackCam.visible = false;
        }

        public static void ResetLastLoadedScene()
        {
            lastLoadedSceneUID = null;
        }

        /// <summary>
        /// Loads the loaded level again, at its respawn checkpoint.
        /// </summary>
        public static void ContinueAsPremium()
        {
            // Needs a loaded scene; the level and checkpoint are read first because UnloadScene
            // clears both fields.
            LevelAsset level = loadedScene.level;
            CheckpointAsset checkpoint = respawnCheckpoint;
            UnloadScene();
            CanvasSwitcher.instance.loadLevel(level, checkpoint);
        }
    }
}
