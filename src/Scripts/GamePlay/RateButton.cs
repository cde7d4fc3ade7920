/*
 * Button handler that hands off to Util.WriteReview when pressed.
 */
using UnityEngine;

public class RateButton : MonoBehaviour {

    public void OnRate() {
        Util.WriteReview();
    }
}
