/*
 * Gacha screen: it shows sample prizes, its rules, the full item list and the purchase popup, and
 * it runs a draw. A draw asks GachaManager for a prize; null shows a "You Missed!" message, and a
 * prize is added to the player's closet and shown in GotItemPopup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaPopup : BasePopup
{
    void Awake() {
        InitForSlideType();
    }

    /// <summary>
    /// Builds the popup from the prefab at that resource path and fills it with the sprites of the
    /// sample ids.
    /// </summary>
    public static void Show()
    {
        var ids = GachaManager.Instance.GetSample();
        var list = DressupModel.Instance.GetSpritesByIdList(ids);

        BasePopup.Create<GachaPopup>("Gacha/GachaPopup")
            .Setup(list);
    }

    void Setup(List<Sprite> list) {
        // Adds one SimpleImage prefab to the scroll content per sample sprite.
        scrollRect.content.gameObject.CreateScrollList<Sprite, Image>(list, "Prefabs/SimpleImage", (s, icon) => {
            icon.sprite = s;
        });
        ShowWithAnimation();
    }

    public void OnRule()
    {
        var message = "Each draw, you will get only one item and there is a chance to get miss (nothing). Finally, everything that you got, will be gone if you uninstall the app.";
        CommonPopup.Instance.Show(message);
    }

    public void OnItemList() {
        ItemListPopup.ShowGachaContent();
    }

    public void OnShowPurchasePopup() {
        PurchasePopup.Show();
        // This popup closes right after the purchase popup opens.
        OnClose();
    }

    public void OnDrawGacha() {
        var gacha = GachaManager.Instance.GetGacha();
        if (gacha == null)
        {
            CommonPopup.Instance.Show("You Missed!");
            return;
        }

        string id = gacha.ImageName;
        // The prize is added to the closet before the reward popup is shown.
        DressupModel.Instance.AddNewCloset(id);

        GotItemPopup.Show(DressupModel.Instance.GetSpriteBy(id));
    }
}
