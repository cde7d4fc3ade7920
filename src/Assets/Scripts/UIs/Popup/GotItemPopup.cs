/*
 * Reward popup that displays a single obtained item's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class GotItemPopup : BasePopup
{
    [SerializeField] Image itemImage;
    /// <summary>
    /// The sprite is fitted to a 300-unit square and placed at z = 1 before the popup animates in.
    /// </summary>
    public static void Show(Sprite spriteIcon)
    {
        var popup = BasePopup.Create<GotItemPopup>("Rewards/GotItemPopup");
        var image = popup.itemImage;
        image.ResizedSquare(spriteIcon, 300f);
        image.rectTransform.localPosition = new Vector3(0, 0, 1);
        popup.ShowWithAnimation();
    }
}
