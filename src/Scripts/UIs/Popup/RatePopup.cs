/*
 * Popup that asks for a review and records that the player went to write one.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopup : BasePopup
{
    public static string kDidGotoWriteReview = "kDidGotoWriteReview";

    public static void Show()
    {
         var popup = BasePopup.Create<RatePopup>("Share/RatePopup");
         popup.ShowWithAnimation();
    }

    public void OnRate()
    {
        // The current app version is saved under kDidGotoWriteReview before the review page opens.
        SaveManager.SaveIdString(kDidGotoWriteReview, Application.version);
        Util.WriteReview();
    }
}
