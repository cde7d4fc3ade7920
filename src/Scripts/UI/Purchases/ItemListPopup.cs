/*
 * Opens the shared list popup in two ways. One takes a given sprite list and title; the other
 * shows every gacha sprite, each marked by whether the player already owns it. Both fill the
 * scroll content, jump to the top and animate the popup in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ItemListPopup : BasePopup {

	[SerializeField]
	private Text packName;

	public static void Show(List<Sprite> sprites, string label) {
		var p = Create<ItemListPopup>("Purchases/ItemListPopup");
		p.packName.text = label;
		p.scrollRect.content.gameObject.CreateScrollList<Sprite, ItemListItem>(sprites, "Purchases/ItemListItem", (s, item) => {
			item.SetIcon(s);
		});

		// Inertia is off while the show animation runs and is turned back on in its completion
		// callback. A verticalNormalizedPosition of 1 is the top of the list.
		p.scrollRect.inertia = false;
    p.scrollRect.verticalNormalizedPosition = 1f;
		p.ShowWithAnimation(() => {
			p.scrollRect.inertia = true;
		});
	}

	public static void ShowGachaContent() {

		var gacha = GachaManager.Instance;
		var gotItems = gacha.AlreadyGotIds();

		var p = Create<ItemListPopup>("Purchases/ItemListPopup");

		p.packName.text = "Available Choices";
		p.scrollRect.content.gameObject.CreateScrollList<Sprite, GachaListItem>(gacha.GetGachaSprites(), "Gacha/GachaListItem", (s, item) => {
			// Ownership is matched on the sprite name against the ids from AlreadyGotIds.
			var got = gotItems.Contains(s.name);
			item.SetIcon(s, got);
		});

		p.scrollRect.inertia = false;
    p.scrollRect.verticalNormalizedPosition = 1f;
		p.ShowWithAnimation(() => {
			p.scrollRect.inertia = true;
		});
	}

}
