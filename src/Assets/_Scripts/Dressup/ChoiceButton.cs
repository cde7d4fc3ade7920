/*
 * Shows one clothing item as a selectable button sized to its sprite, and reports taps by passing
 * itself to the assigned action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceButton : MonoBehaviour
{
    public string SpriteName { get; private set; }
    public string CategoryName { get; private set; }

    [SerializeField] private Button button;
    [SerializeField] private Image checkmark;
    [SerializeField] private Image dress;

    public Action<string, string> callback;

    public void Selected(bool state) {
        checkmark.gameObject.SetActive(state);
    }

    public void SetData(Sprite spriteIcon, string category, bool didEquip, float spaceBetweenDressItemInPanel = 40) {
        // Sprite.pivot is measured in pixels, while Sprite.Create expects a normalized pivot, so
        // it is divided by the rect size.
        Sprite spriteItem = Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size);
        dress.sprite = spriteItem;
        dress.SetNativeSize();
        Vector2 imageSizeOriginal = spriteItem.CleanedSprite().textureRect.size;
        int minimumDressHeight = 100;
        // Small items in resize categories get double the height, with the width scaled to keep
        // the aspect ratio; for example, 60x40 becomes 120x80.
        if(DressCategory.Category.ResizeTargetCategories().Contains(category) && imageSizeOriginal.y < minimumDressHeight) {
            float increasedHeight = imageSizeOriginal.y * 2;
            float increasedWidth = imageSizeOriginal.x/imageSizeOriginal.y*increasedHeight;
            imageSizeOriginal = new Vector2(increasedWidth, increasedHeight);
            dress.GetComponent<RectTransform>().sizeDelta = imageSizeOriginal;
        } 
        this.GetComponent<RectTransform>().sizeDelta = imageSizeOriginal;
        dress.preserveAspect = true;
        checkmark.gameObject.SetActive(didEquip);
        // The name drops the _trim and (Clone) markers; for example, shoe_trim(Clone) becomes
        // shoe.
        SpriteName = spriteIcon.name.Replace("_trim", "").Replace("(Clone)", "").Trim();
        CategoryName = category;
        // The button backdrop is the item width plus the spacing, 40 by default, with a fixed
        // height of 1000.
        button.image.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSizeOriginal.x + spaceBetweenDressItemInPanel, 1000);
    }

    public void SetAction(Action<ChoiceButton> action) {
        // Clearing the listeners first keeps a reused button from also firing earlier actions.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=> {
            action(this);
        });
    }
}
