/*
 * Button handler that opens the popup at Share/OptionPopup through BasePopup.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour {
    public void OnOption() {
        BasePopup.JustShow("Share/OptionPopup");
    }
}
