/*
 * One pack row in the purchase list: it shows sample images and the store label, starts the pack's
 * purchase when chosen, and opens a detail popup of its closet and room items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PurchasePanelItem : MonoBehaviour {

  [SerializeField]
	private GameObject container;

	[SerializeField]
	private Text label;

	private PaidAsset item;

  public void SetContent(PaidAsset paid) {
		item = paid;
		var samples = new List<string>(item.Samples);
		container.CreateScrollList<string, Image>(samples, "Prefabs/SimpleImage", (name, icon) => {
			icon.ChangeSprite(DressupModel.Instance.GetSpriteBy(name));
		});

		// In the editor the store lookup is skipped and the label text is left unchanged.
		if (Application.isEditor) {
			return;
		}

		label.text = PurchaseModel.Instance.GetPurchaseLabel(item.Identifier, "");
	}

	public void OnChooseItem() {
		if (item != null) {
			PurchaseModel.Instance.Purchase (item.Identifier);
		}
	}

	public void OnDetail() {
		// Closet ids starting with "sk_" are left out of the detail list; room sprites are
		// appended after the closet sprites.
		var ids = item.ClosetItems.Where(x => !x.StartsWith("sk_")).ToArray();
		var sprites = DressupModel.Instance.GetSpritesByIdList(ids);

		sprites.AddRange (RoomModel.Instance.GetSpritesByIdList(item.RoomItemList));

    ItemListPopup.Show(sprites, label.text);
	}

}
