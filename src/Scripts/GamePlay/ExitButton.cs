using UnityEngine;

public class ExitButton : MonoBehaviour {
    /// <summary>
    /// Deactivated at once, so this exit button never shows and OnExitApp is unreachable through
    /// it.
    /// </summary>
    void Awake() {
        //Disable hook for exiting application on Android device
        gameObject.SetActive(false);
    }

    public void OnExitApp() {
        Application.Quit();
    }
}
