/*
 * Options popup whose buttons forward to Util for review, follow, terms and more-apps actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPopup : BasePopup
{
    public void Rate()
    {
        Util.WriteReview();
    }

    public void FollowMeTwitter()
    {
        Util.OnFollowTwitter();
    }

    public void Terms()
    {
        Util.OnTermsAndCondition();
    }

    public void MoreApps()
    {
        Util.OnMoreApp();
    }
}
