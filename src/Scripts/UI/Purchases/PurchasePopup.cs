/*
 * Purchase screen that opens only while at least one pack remains unbought. Setup registers a
 * handler that closes the popup after a successful transaction and shows the remove-ads and
 * max-slot buttons only when those products aren't owned. It labels those buttons with store text
 * and lists the remaining packs. The button handlers forward to PurchaseModel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchasePopup : BasePopup {

  [SerializeField]
	private GameObject removeAdsButton;

	[SerializeField]
	private GameObject maxSlotButton;

	private void Awake() {
		InitForSlideType();
	}

  public static void Show() {
		// PaidAssets already excludes finished packs, so an empty list shows the message instead
		// of the popup.
		List<PaidAsset> paids = PurchaseModel.Instance.PaidAssets;
		if (paids.Count > 0) {
			var popup = Create<PurchasePopup>("Purchases/PurchasePopup_Android");
			popup.Setup (paids);
		} else {
      CommonPopup.Instance.Show("Purchase is not available. Please try again.");
    }
  }

	private void Setup(List<PaidAsset> paids) {

		var model = PurchaseModel.Instance;

		// This replaces any earlier handler. A failed purchase passes false and leaves the popup
		// open, and PurchaseModel clears the handler after one call.
		PurchaseModel.Instance.TransactionCompletedAction = (success) => {
			if (success) {
				OnClose();
			}
		};

		if (!model.IsRemoveAds()) {
			removeAdsButton.SetActive(true);
			removeAdsButton.GetComponentInChildren<Text>().text = model.GetRemoveAdsLabel();
		} else {
			removeAdsButton.SetActive(false);
		}

		if (!model.IsMaxSlot()) {
			maxSlotButton.SetActive(true);
			maxSlotButton.GetComponentInChildren<Text>().text = model.GetUnlockedMaxSlotLabel();
		} else {
			maxSlotButton.SetActive(false);
		}

		scrollRect.content.gameObject.CreateScrollList<PaidAsset, PurchasePanelItem>(paids, "Purchases/PurchaseItem", (item, button) => {
			button.SetContent(item);
		});

		scrollRect.ScrollToTop();
		ShowWithAnimation();

	}

	public void OnRemoveAds() {
		PurchaseModel.Instance.PurchaseRemoveAds();
	}

	public void OnHelp() {

    // The single button opens the terms and closes the message popup.
    var okButton = new ButtonElement("Terms and Conditions", (param) => {
      Util.OnTermsAndCondition();
      CommonPopup.Instance.Close(null);
    });

    var helpMessage = "Some pack contains both Avatars and Room Decorations. For the decoration, the background color is silver. For removing ads, most of ads will be removed except the rewards ads.\n\n";

    helpMessage += "There are absolutely no refunds for the purchase of the application nor any in-app purchasable items. For more information, please read terms and conditions.";

    CommonPopup.Instance.Show(helpMessage, okButton);
	}

	public void OnBonusPurchase() {

	}

	public void OnMoreSlot() {
		PurchaseModel.Instance.PurchaseMaxSlot();
	}

	public void OnRestorePurchase() {
		PurchaseModel.Instance.RestorePurchase();
	}
}
