/*
 * A slide-in panel that lists avatar slots as buttons. Picking an unlocked slot forwards it
 * through ChooseItem and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarSlotPanel : BasePanel
{
    public Action<AvatarSlot> ChooseItem;
    void Start() {
        // The panel starts at the slide-animation origin and stays hidden until Show.
        gameObject.transform.localPosition = initPositionForSlideAnimation;
        gameObject.SetActive(false);
    }
    public void Show(List<AvatarSlot> list) {
        container.CreateScrollList(list, "Dressup/AvatarSlotButton", 
            (AvatarSlot x, AvatarSlotButton button) => {
                button.SetContent(x, OnClickUnlockedItem, Close);
            }
        );
        scrollRect.ScrollToLeft(true);
        ShowPanel(null);
    }

    private void OnClickUnlockedItem(AvatarSlot item) {
        if (ChooseItem != null) {
            ChooseItem(item);
        }
        Close();
    }
}
