/*
 * Serializable shapes that PurchaseModel reads from paidAsset.json: each pack's store identifier,
 * image, item id lists and samples, plus bonus item sets with a purchase-count threshold.
 */
using System;
using UnityEngine;

#pragma warning disable
[Serializable]
public class PaidAsset {
	public string Identifier;
	public string ImageName;
	public string[] ClosetItems;
	public string[] RoomItemList;
	public string[] Samples;
}

[Serializable]
public class BonusPurchase {
	public string[] Samples;
	public string[] ItemList;
	public int UnlockAtPurchasesCount;

}

[Serializable]
public class PaidAssetMaster {
	public PaidAsset[] Paids;
	public BonusPurchase[] BonusCloset;
}
#pragma warning restore
