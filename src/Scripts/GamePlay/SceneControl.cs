/*
 * Keeps a history of visited scenes so Back can return along it. A lazily created singleton
 * survives scene loads and holds the stack. GotoScene pushes the current scene before loading, and
 * Back pops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneControl : MonoBehaviour {

    #region Singleton
    private static readonly object lockObject = new object();
    private static SceneControl instance = null;
    public static SceneControl Instance {
        get {
            lock (lockObject) {
                if (instance == null) {
                    // Created on first access, kept across loads by DontDestroyOnLoad, and hidden
                    // from the hierarchy.
                    instance = new GameObject("SceneControl").AddComponent<SceneControl>();
                    instance.name = "SceneControl";
                    DontDestroyOnLoad(instance);
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }
            return instance;
        }
    }
    #endregion

    private Stack<string> sceneOrder = new Stack<string>();

    #region Method

    public void GotoScene(string sceneName) {
        var from = SceneManager.GetActiveScene();

        // Splash is never pushed, so Back cannot return to it.
        if (from.name != "Splash") {
            sceneOrder.Push(from.name);
        }
        SceneManager.LoadSceneAsync(sceneName);
    }

    /// <summary>
    /// Back loads the popped scene without pushing the current one. For example, Title to GamePlay
    /// to PhotoBooth leaves [Title, GamePlay]; Back goes to GamePlay, then to Title, and with an
    /// empty stack it falls back to Title.
    /// </summary>
    public void Back() {
        if (sceneOrder.Count == 0) {
            SceneManager.LoadSceneAsync("Title");
            sceneOrder.Clear();
        } else {
            SceneManager.LoadSceneAsync(sceneOrder.Pop());
        }
    }
    #endregion
}
