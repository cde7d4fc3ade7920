/*
 * Button handler that returns to the previous scene through SceneControl's history.
 */
using UnityEngine;

public class BackButton : MonoBehaviour {

    public void OnBack() {
        SceneControl.Instance.Back();
    }
}
