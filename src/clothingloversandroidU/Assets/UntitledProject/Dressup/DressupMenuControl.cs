/*
 * Wires the dress-up screen. Start builds the top menu buttons and a single slot-panel handler,
 * and the public handlers open the choice panel, the save and load slot lists, and the skin
 * switch. OnSaveAvatar and OnLoadAvatar set isSaveAvatarMode before the slot panel opens. The
 * shared ChooseItem handler reads it to decide whether a chosen slot is written from the current
 * outfit or applied to the avatar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DressupMenuControl : MonoBehaviour
{
    [SerializeField] ChoicePanelController choicePanel;
    [SerializeField] AvatarController avatar;
    [SerializeField] GameObject menuButtonContainer;
    [SerializeField] AvatarSlotPanel saveSlotPanel;
    bool isSaveAvatarMode = true;


    void Start()
    {
        avatar.BasicSetup();
        var model = DressupModel.Instance;
        menuButtonContainer.ClearContainer();
        // Keys name the sprite used as each button's icon; values are the menu passed to
        // ChoicePanelController.CreateSubMenu.
        var menuAndCategoryDict = new Dictionary<string, string>()
        {
            {"head", "HeadMenu"},
            {"makeup", "FaceMenu"},
            {"cloth", "OutfitMenu"},
            {"gear", "FootMenu"},
            { "acc", "AccMenu" }
        };

        foreach (var item in menuAndCategoryDict)
        {
            var dressButton = Instantiate(Resources.Load<Button>("Dressup/DressBigCategoryButton"), Vector3.zero, Quaternion.identity);
            dressButton.gameObject.transform.SetParent(menuButtonContainer.transform, false);
            dressButton.onClick.RemoveAllListeners();
            // Each loop pass captures its own item, so every button opens its own menu.
            dressButton.onClick.AddListener(() => 
            {
                OnClickDressButton(item.Value);
            });
            dressButton.image.sprite = SpriteModel.Instance.GetUISpriteByName(item.Key);
        }
        saveSlotPanel.ChooseItem = (item) =>
        {
          if (isSaveAvatarMode)
            {
                model.SaveAvatar(item.SlotId);
            }
            else
            {
                avatar.ChangeOverallOutfit(model.GetAvatar(item.SlotId));
            }
          
        };
    }

    public void OnClickDressButton(string menu)
    {
        choicePanel.CreateSubMenu(menu);
        // Assigned with = rather than +=, so picks go only to the avatar; it is set even when
        // CreateSubMenu returned early.
        choicePanel.selectedCallback = avatar.ChangeOutfit;
    }

    public void OnLoadAvatar()
    {
        isSaveAvatarMode = false;
        // Only unlocked slots that hold at least one saved item are offered for loading.
        var slots = DressupModel.Instance.GetAvailableSlots();
        if (slots.Count > 0)
        {
            saveSlotPanel.Show(slots);
        }
        else
        {
            CommonPopup.Instance.Show("Please save at least one avatar.");
        }
    }

    public void OnSaveAvatar()
    {
        isSaveAvatarMode = true;
        var model = DressupModel.Instance;
        // When the purchase grants every slot but the model still holds the smaller slot set, the
        // slots are rebuilt before the list is shown.
        if (!model.DidUpdateSlotAfterPurchased && PurchaseModel.Instance.IsMaxSlot())
        {
            model.UnlockAllSlot();
        }
        saveSlotPanel.Show(model.GetAvatarSlots());
    }
    public void OnChangeSkin()
    {
       var id =  DressupModel.Instance.ChangeSkin();
        avatar.ChangeSinglePart("sk", id);
        AdmobsHelper.Instance.CountDownForFullScreenAds();
    }
}
