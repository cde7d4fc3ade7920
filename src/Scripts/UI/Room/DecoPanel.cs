/*
 * Panel that starts hidden and fills its list with one RoomButton per sprite. On a pick it passes
 * the sprite to ChooseItem, then closes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecoPanel : BasePanel {

  public Action<Sprite> ChooseItem;

  private void Start() {
    gameObject.SetActive(false);
  }

  public void Show(List<Sprite> list) {
    container.CreateScrollList<Sprite, RoomButton>(list, "Room/RoomButton", (x, button) => {
      button.SetContent(x, OnClickItem);
    });

    ShowPanel();
  }

  private void OnClickItem(Sprite item) {
    if (ChooseItem != null) {
      ChooseItem(item);
    }
    Close();
  }
}
