/*
 * Renders one avatar slot in a scroll list and handles taps on it. SetContent chooses a locked,
 * empty or occupied background, and for an occupied slot it previews either the dress or the inner
 * and bottom. ChooseAvatar offers a purchase for a locked slot and otherwise passes the slot to
 * the click callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AvatarSlotButton : MonoBehaviour {
    [SerializeField] private GameObject dressContainer;
    [SerializeField] private Image innerOrDress;
    [SerializeField] private Image bottom;

    private Image background;
    private AvatarSlot item;

    private Action<AvatarSlot> clickAction;
    private Action closePanelAction;
    
    void Awake()
    {
        // SetContent relies on this background Image having been fetched here.
        background = GetComponent<Image>();
    }   

    public void SetContent(AvatarSlot x, Action<AvatarSlot> slotAction, Action closePanel) {
        item = x;
        clickAction = slotAction;
        closePanelAction = closePanel;
        var spriteModel = SpriteModel.Instance;
        // The preview container is shown only for unlocked slots that hold clothes.
        dressContainer.SetActive(x.IsUnlocked && x.Cloth.Count > 0);
        if (x.IsUnlocked) {
            if (x.Cloth.Count > 0) {
                background.ChangeSprite(spriteModel.GetUISpriteByName("slotOccupied"));
                
                // The dress takes precedence; inner and bottom are previewed only when both are
                // present. Otherwise the preview images keep the sprites they already had.
                if (x.Cloth.IsKeyExistValueNotNullEmpty("dr")) {
                    innerOrDress.ChangeSprite(DressupModel.Instance.GetSpriteBy(x.Cloth["dr"]));
                    bottom.gameObject.SetActive(false);
                }
                else if (x.Cloth.IsKeyExistValueNotNullEmpty("in") && x.Cloth.IsKeyExistValueNotNullEmpty("bo")) {
                    bottom.gameObject.SetActive(true);
                    innerOrDress.ChangeSprite(DressupModel.Instance.GetSpriteBy(x.Cloth["in"]));
                    bottom.ChangeSprite(DressupModel.Instance.GetSpriteBy(x.Cloth["bo"]));
                }
            }
            else {
                background.ChangeSprite(spriteModel.GetUISpriteByName("slotEmpty"));
            }
        }
        else {
            background.ChangeSprite(spriteModel.GetUISpriteByName("slotLock"));
        }
    }

    /// <summary>
    /// Does nothing until SetContent has supplied a callback.
    /// </summary>
    public void ChooseAvatar() {
        if (clickAction != null) {
            if (!item.IsUnlocked) { //lock slot
                // Purchase opens the purchase popup and closes both the confirmation popup and the
                // slot panel.
                ButtonElement okBt = new ButtonElement("Purchase",delegate (object param) {
                    PurchasePopup.Show();
                    CommonPopup.Instance.Close(null);
                    if (closePanelAction != null) {
                        closePanelAction();
                    }
                    
                }, null);
                CommonPopup.Instance.ShowWithCancel("Do you want to purchase more slots?", okBt, "Cancel");
                return;
            }
            clickAction(item);
        }
    }
}
