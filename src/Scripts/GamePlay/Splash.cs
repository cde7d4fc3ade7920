/*
 * Waits for the splash animation to stop playing, then loads the Title scene through SceneControl.
 */
using UnityEngine;

public class Splash : MonoBehaviour {
    #region Serialize Property
    [SerializeField]
    private Animation splashAnimation;
    #endregion
    // Use this for initialization
    void Start() {
        StartCoroutine(splashAnimation.WaitForAnimationToFinish(() => {
            SceneControl.Instance.GotoScene("Title");
        }));
    }
}
