using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests
{
    /// <summary>
    /// Commands for Launch.Do: "tap" names a Type.Method handler and "look" names the object whose
    /// subtree is printed.
    /// </summary>
    const string Play = "tap TitleController.OnGamePlay", Shop = "tap GamePlayController.OnPurchase", Popup = "look CommonPopup_Instance";
    const string Skin = "tap DressupMenuControl.OnChangeSkin", Close = "tap PopupButton.OnClick";

    /// <summary>
    /// The interstitial counter only advances on skin changes, so the ad tests drive it with runs
    /// of this one tap.
    /// </summary>
    static string[] Skins(int n)
    {
        return Enumerable.Repeat(Skin, n).ToArray();
    }

    /// <summary>
    /// Regex.Escape matches the text literally, so "[slotEmpty(Clone)]" is not read as a character
    /// class and group.
    /// </summary>
    static int Count(string text, string what)
    {
        return Regex.Matches(text, Regex.Escape(what)).Count;
    }

    [Fact]
    public void ShopListsUnboughtPacksWithSamplesAndStoreLabelsFromEveryEntry()
    {
        Launch.Fresh(() =>
        {
            var shop = Launch.Do(Play, Shop, "look PurchasePopup_Android(Clone)");
            foreach (var s in new[] { "fh_02", "dr_02", "sh_02", "sk_02", "ha_01", "wi_01" })
            {
                Assert.Contains("[" + s + "(Clone)]", shop);
            }
            Assert.Contains("\"Removeads ($0.99)\"", shop);
            Assert.Contains("\"Maxslot ($0.99)\"", shop);
            // The shop must also open from the rewards popup, the gacha popup, and choosing a
            // locked save slot.
            Assert.Contains("PurchasePopup_Android", Launch.Do("tap PurchasePopup.OnClose", "tap GamePlayController.OnRewards", "tap RewardVideoPopup.OnShowPurchasePopup", "look"));
            Assert.Contains("PurchasePopup_Android", Launch.Do("tap PurchasePopup.OnClose", "tap GamePlayController.OnGacha", "tap GachaPopup.OnShowPurchasePopup", "look"));
            Launch.Do("tap PurchasePopup.OnClose", "tap DressupMenuControl.OnSaveAvatar", "tap AvatarSlotButton#2.ChooseAvatar");
            Assert.Contains("PurchasePopup_Android", Launch.Do("tap PopupButton#1.OnClick", "look"));
        });
    }

    [Fact]
    public void ShopWithNoPackLeftSaysPurchaseIsNotAvailable()
    {
        Launch.Fresh(() =>
        {
            // Without this call the store declines every payment, as
            // UnpaidPackShowsTheRefusalAndUnlocksNothing shows.
            UnityPurchasing.SetPaidForTests(true);
            // A bought pack leaves the list, so buying the first listed pack twice empties it and
            // the third Shop tap hits the empty case.
            Launch.Do(Play, Shop, "tap PurchasePanelItem.OnChooseItem", Close, Shop, "tap PurchasePanelItem.OnChooseItem", Close, Shop);
            Assert.Contains("\"Purchase is not available. Please try again.\"", Launch.Do(Popup));
        });
    }

    [Fact]
    public void PackDetailListsDressupItemsWithoutSkinsAndRoomItems()
    {
        Launch.Fresh(() =>
        {
            var first = Launch.Do(Play, Shop, "tap PurchasePanelItem.OnDetail", "look ItemListPopup(Clone)");
            // Assert.Equal fixes the order too: dressup items come first, then the room items
            // bg_02 and obj_02; sk_02, sampled in the shop, is not listed.
            Assert.Equal(new[] { "dr_02", "fh_02", "sh_02", "bg_02", "obj_02" }, Regex.Matches(first, @"icon \[(\w+)\]").Cast<Match>().Select(m => m.Groups[1].Value));
            var second = Launch.Do("tap ItemListPopup.OnClose", "tap PurchasePanelItem#1.OnDetail", "look ItemListPopup(Clone)");
            Assert.Equal(new[] { "gl_01", "ha_01", "wi_01" }, Regex.Matches(second, @"icon \[(\w+)\]").Cast<Match>().Select(m => m.Groups[1].Value));
        });
    }

    [Fact]
    public void UnpaidPackShowsTheRefusalAndUnlocksNothing()
    {
        Launch.Fresh(() =>
        {
            var o = Launch.Do(Play, Shop, "tap PurchasePanelItem.OnChooseItem", Popup, "look PurchaseModel");
            Assert.Contains("PaymentDeclined", o);
            Assert.Contains("\"Transaction is error. Please try again.\"", o);
            // The loading indicator must be gone once the payment fails.
            Assert.DoesNotContain("Loading", o);
            Assert.Contains("[fh_02(Clone)]", Launch.Do("look PurchasePopup_Android(Clone)"));
            Assert.DoesNotContain("fh_02", Launch.Do("tap DressupMenuControl.OnClickDressButton HeadMenu", "look choicePanel"));
            Assert.DoesNotContain(RoomModel.Instance.GetItemByCategory("obj"), s => s.name == "obj_02");
        });
    }

    [Fact]
    public void ProductTheStoreLacksShowsPurchasingUnavailable()
    {
        Launch.Fresh(() =>
        {
            Launch.Do(Play);
            // The store has no product with this id.
            PurchaseModel.Instance.Purchase("com.sampledev.dollhouse.nosuchpack");
            // The popup is read only after the wait, so the message may arrive after Purchase
            // returns.
            Assert.Contains("\"Purchasing is unavailable.\"", Launch.Do("wait 1", Popup));
        });
    }

    [Fact]
    public void PaidPackUnlocksItsItemsLeavesTheShopAndHoldsAfterRestart()
    {
        // Both runs share this data, so the second run sees only what the first one saved.
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            UnityPurchasing.SetPaidForTests(true);
            Assert.Contains("\"Transaction is completed.\"", Launch.Do(Play, Shop, "tap PurchasePanelItem.OnChooseItem", Popup));
        });
        // SetPaidForTests is not called here, so the unlocks must come from the saved data.
        Launch.Run(data, () =>
        {
            Assert.Contains("dress [fh_02]", Launch.Do(Play, "tap DressupMenuControl.OnClickDressButton HeadMenu", "look choicePanel"));
            Assert.Contains(RoomModel.Instance.GetItemByCategory("obj"), s => s.name == "obj_02");
            var shop = Launch.Do(Shop, "look PurchasePopup_Android(Clone)");
            Assert.DoesNotContain("fh_02", shop);
            // The other pack stays on offer after this one is bought.
            Assert.Contains("[sk_02(Clone)]", shop);
        });
    }

    [Fact]
    public void PaidRemoveAdsStopsBannerAndInterstitialsAlsoAfterRestart()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            UnityPurchasing.SetPaidForTests(true);
            // Seventeen skin changes would reach the 9th and 17th changes, where a non-buyer sees
            // interstitials; none may show here.
            var o = Launch.Do(Play, Shop, "tap PurchasePopup.OnRemoveAds") + Launch.Do(Skins(17));
            Assert.Contains("Ads: banner hidden", o);
            Assert.DoesNotContain("interstitial shown", o);
        });
        Launch.Run(data, () =>
        {
            // StartLog is included so that no banner request at startup goes unnoticed; rewarded
            // ads are still requested.
            var o = Launch.StartLog + Launch.Do(Play) + Launch.Do(Skins(17));
            Assert.Contains("Ads: rewarded requested", o);
            Assert.DoesNotContain("banner", o);
            Assert.DoesNotContain("interstitial", o);
            Assert.DoesNotContain("removeAdsButton", Launch.Do(Shop, "look PurchasePopup_Android(Clone)"));
        });
    }

    [Fact]
    public void PaidAllSlotsOffersEverySlotOnTheNextSaveAlsoAfterRestart()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            UnityPurchasing.SetPaidForTests(true);
            var o = Launch.Do(Play, Shop, "tap PurchasePopup.OnMoreSlot", "tap DressupMenuControl.OnSaveAvatar", "look saveSlotPanel");
            // Fresh data has no saved avatars, so all ten slots are empty.
            Assert.Equal(10, Count(o, "[slotEmpty(Clone)]"));
        });
        Launch.Run(data, () =>
        {
            var o = Launch.Do(Play, "tap DressupMenuControl.OnSaveAvatar", "look saveSlotPanel");
            Assert.Equal(10, Count(o, "[slotEmpty(Clone)]"));
            Assert.DoesNotContain("maxSlotButton", Launch.Do(Shop, "look PurchasePopup_Android(Clone)"));
        });
    }

    [Fact]
    public void RestoreAnswersWithThePlatformCheck()
    {
        Launch.Fresh(() =>
        {
            var o = Launch.Do(Play, Shop, "tap PurchasePopup.OnRestorePurchase", "look PurchaseModel", Popup);
            // The restore result comes from the platform check and ends in a failure popup without
            // a loading indicator.
            Assert.Contains("Not supported on this platform", o);
            Assert.Contains("\"Cannot restore purchases.\"", o);
            Assert.DoesNotContain("Loading", o);
        });
    }

    [Fact]
    public void HelpShowsTheMessageWhoseButtonOpensTheTerms()
    {
        Launch.Fresh(() =>
        {
            var o = Launch.Do(Play, Shop, "tap PurchasePopup.OnHelp", Popup);
            Assert.Contains("There are absolutely no refunds", o);
            Assert.Contains("\"Terms and Conditions\"", o);
            // Close taps the help popup's button, which opens the terms page.
            Assert.Contains("OpenURL: http://appstudio.example/terms_android", Launch.Do(Close));
        });
    }

    [Fact]
    public void AdsAreRequestedFromTheTitleAndTheInterstitialShowsEveryEighthCount()
    {
        Launch.Fresh(() =>
        {
            foreach (var ad in new[] { "banner", "interstitial", "rewarded" })
            {
                // All three ad kinds are requested at startup, before Play.
                Assert.Contains("Ads: " + ad + " requested", Launch.StartLog);
            }
            Launch.Do(Play);
            // Changes 1 to 8 show nothing, the 9th shows one, and changes 10 to 17 show one more,
            // at the 17th.
            Assert.Equal(0, Count(Launch.Do(Skins(8)), "Ads: interstitial shown"));
            Assert.Equal(1, Count(Launch.Do(Skin), "Ads: interstitial shown"));
            Assert.Equal(1, Count(Launch.Do(Skins(8)), "Ads: interstitial shown"));
        });
    }
}
