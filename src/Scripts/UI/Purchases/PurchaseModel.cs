/*
 * Lazily built singleton that links the store purchase flow to game data. SetUp reads the saved
 * ownership flags, loads the pack catalogue, registers every product id with IAPManager and
 * installs its restore, failure and success callbacks. Purchase methods show a loading overlay and
 * start a store request. Each callback hides the overlay, fires TransactionCompletedAction once
 * and clears it, then reports or records the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

#pragma warning disable 0649
public class PurchaseModel : MonoBehaviour {

	private static PurchaseModel instance;

	private static readonly object lockObject = new object();

	/// <summary>
	/// Created on first access under a lock as a hidden GameObject that survives scene loads; SetUp
	/// runs once, before the instance is returned.
	/// </summary>
	public static PurchaseModel Instance {
		get {
			lock (lockObject) {
				if (instance == null) {
					instance = new GameObject("PurchaseModel").AddComponent<PurchaseModel>();
					instance.name = "PurchaseModel";
					DontDestroyOnLoad (instance);
					instance.hideFlags = HideFlags.HideAndDontSave;
					instance.SetUp();
				}
			}
			return instance;
		}
	}


	private const string removeAdsIdentifier = "com.sampledev.dollhouse.removeads";
	private const string maxSlotIdentifier = "com.sampledev.dollhouse.maxslot";

	private const string kRemoveAds = "kRemoveAds";
	private const string kMaxSlot = "kMaxSlot";
	/// <summary>
	/// A saved int equal to this code marks a one-off product as owned; any other value, including
	/// the default 0, means not owned.
	/// </summary>
	private const int finishedPurchaseCode = 999;

	private bool isRemoveAds = false;
	private bool isMaxSlot = false;

	/// <summary>
	/// Identifiers of packs whose items were granted. The remove-ads and max-slot products are not
	/// in it, because they use their own flags.
	/// </summary>
	private HashSet<string> finishedPurchaseIdentifiers = new HashSet<string>();
	private const string kFinishedPurchaseIdentifiersKey = "kFinishedPurchaseIdentifies";

	/// <summary>
	/// action boolean state is received transaction success
	/// </summary>
	public Action<bool> TransactionCompletedAction;

  private GameObject loading;

  private List<PaidAsset> paidAsset;
  private PaidAssetMaster master;

  private void ShowLoading(bool isOn) {
    loading.SetActive(isOn);
  }

	public bool IsMaxSlot() {
		return isMaxSlot;
	}

	public bool IsRemoveAds() {
		return isRemoveAds;
	}

	public List<PaidAsset> PaidAssets {
		get {
			// Only packs not yet bought, in catalogue order; with three packs and one finished,
			// two are returned.
			return paidAsset.Where(x => !finishedPurchaseIdentifiers.Contains(x.Identifier)).ToList();
		}
	}

	private void SetUp() {

		isRemoveAds = SaveManager.LoadIdInt(kRemoveAds, 0) == finishedPurchaseCode;
		isMaxSlot = SaveManager.LoadIdInt(kMaxSlot, 0) == finishedPurchaseCode;

    // The overlay must exist before ShowLoading runs, since every purchase call and callback
    // toggles it.
    loading = gameObject.AddToParent("Prefabs/Loading");
    ShowLoading(false);

		IAPManager iap = IAPManager.Instance;

		master = Util.LoadJson<PaidAssetMaster>("paidAsset.json");

		paidAsset = master.Paids.ToList();

		var ids = new List<string>();
		ids.Add(removeAdsIdentifier);
		ids.Add(maxSlotIdentifier);
		ids.AddRange(paidAsset.Select(n => n.Identifier).ToList());

		finishedPurchaseIdentifiers = SaveManager.LoadIds(kFinishedPurchaseIdentifiersKey);

		iap.SetPurchaseIds(ids, null);
		// TransactionCompletedAction gets true whatever the restore state; only the message
		// differs.
		iap.restorePurchaseCallback = (bool state) => {
      ShowLoading(false);
			if (TransactionCompletedAction != null) {
				TransactionCompletedAction(true);
				TransactionCompletedAction = null;
			}

			if (state) {
				CommonPopup.Instance.Show("Success.", (List<ButtonElement>)null);
			} else {
				CommonPopup.Instance.Show("Cannot restore purchases.", (List<ButtonElement>)null);
			}
		};
		iap.failedPurchaseCallback = (PurchaseFailureReason reason, string message) => {
      ShowLoading(false);
			if (TransactionCompletedAction != null) {
				TransactionCompletedAction(false);
				TransactionCompletedAction = null;
			}
			CommonPopup.Instance.Show(message, (List<ButtonElement>)null);
		};
		iap.successPurchaseCallback = (string identifier) => {
      ShowLoading(false);
			if (TransactionCompletedAction != null) {
				TransactionCompletedAction(true);
				TransactionCompletedAction = null;
			}

			// The two one-off products set their flag and saved code; any other identifier is
			// treated as a pack.
			if (identifier.Equals(removeAdsIdentifier)) {

				AdmobsHelper.Instance.RemoveAds();
				isRemoveAds = true;

				SaveManager.SaveIdInt(kRemoveAds, finishedPurchaseCode);
			} else if (identifier.Equals(maxSlotIdentifier)) {
				isMaxSlot = true;
				SaveManager.SaveIdInt(kMaxSlot, finishedPurchaseCode);
			} else {

				// A pack may hold closet items, room items or both, so both models are asked, and
				// either one accepting it counts as success. An identifier neither model knows is
				// not recorded, so it stays in PaidAssets.
				bool success1 = DressupModel.Instance.PurchaseClosetSuccess(identifier);
				bool success2 = RoomModel.Instance.PurchaseRoomItemsSuccess(identifier);

				if (!success1 && !success2) {
					CommonPopup.Instance.Show("Cannot Update Data.", (List<ButtonElement>)null);
					return;
				}

				CommonPopup.Instance.Show("Transaction is completed.", (List<ButtonElement>)null);

				finishedPurchaseIdentifiers.Add(identifier);

				// The whole set is saved on each purchase, so AlreadyPurchasedCount and PaidAssets
				// reflect it after a reload.
				SaveManager.SaveIds(kFinishedPurchaseIdentifiersKey, finishedPurchaseIdentifiers);
			}
		};
	}

	public void Purchase(string id) {
    ShowLoading(true);
		IAPManager.Instance.BuyProductID(id);
	}

	public void RestorePurchase() {
    ShowLoading(true);
		IAPManager.Instance.RestorePurchases();
	}

	public void PurchaseRemoveAds() {
    ShowLoading(true);
		IAPManager.Instance.BuyProductID(removeAdsIdentifier);
	}

	public void PurchaseMaxSlot() {
    ShowLoading(true);
		IAPManager.Instance.BuyProductID(maxSlotIdentifier);
	}

	public int AlreadyPurchasedCount() {
		// Counts finished packs only; remove-ads and max-slot purchases are not included.
		return finishedPurchaseIdentifiers.Count();
	}

	/// <summary>
	/// Builds "title (price)" from the store's localized metadata, so title "Pack" and price "1.99"
	/// give "Pack (1.99)". With no store entry or metadata, defaultLabel is returned.
	/// </summary>
	public string GetPurchaseLabel(string identifer, string defaultLabel = "") {
		var meta = IAPManager.Instance.GetMetaById(identifer);
		if (meta != null && meta.metadata != null) {
			return meta.metadata.localizedTitle + " (" + meta.metadata.localizedPriceString + ")";
		} else {
			return defaultLabel;
		}
	}

	public string GetRemoveAdsLabel() {
		return GetPurchaseLabel(removeAdsIdentifier, "Remove Ads");
	}

	public string GetUnlockedMaxSlotLabel() {
		return GetPurchaseLabel(maxSlotIdentifier, "Unlock all avatar slots");
	}

	public List<BonusPurchase> GetBonusCloset() {
		return master.BonusCloset.ToList();
	}

}
