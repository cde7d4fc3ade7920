using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DressupTests
{
    /// <summary>
    /// Slots whose value is an empty string count as not worn and are dropped, so the assertions
    /// compare only the items actually on the avatar.
    /// </summary>
    static Dictionary<string, string> Worn()
    {
        return DressupModel.Instance.CurrentEquipItems().Where(x => x.Value != "").ToDictionary(x => x.Key, x => x.Value);
    }

    static int Count(string text, string part)
    {
        // The part is escaped so that the brackets and parentheses in names like
        // "[slotEmpty(Clone)]" match literally. Without it they would be read as a regex class and
        // group.
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    [Fact]
    public void TheAvatarStartsInTheInitialOutfitWithTheFiveMenuButtons()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "look DressupMenuControl");
            // A fresh launch wears only the initial inner, bottom and skin. Every other slot is
            // empty.
            Assert.Equal(new Dictionary<string, string> { { "in", "in_00" }, { "bo", "bo_00" }, { "sk", "sk_00" } }, Worn());
            Assert.Contains("skin [sk_00(Clone)]", look);
            Assert.Contains("inner [in_00(Clone)]", look);
            Assert.Contains("bottom [bo_00(Clone)]", look);
            foreach (var sprite in new[] { "head", "makeup", "cloth", "gear", "acc" })
            {
                Assert.Contains("DressBigCategoryButton(Clone) [" + sprite + "(Clone)]", look);
            }
        });
    }

    [Fact]
    public void EachMenuOpensItsLabelCategoriesAndFirstCategorysItems()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            foreach (var menu in new[] { "HeadMenu", "FaceMenu", "OutfitMenu", "FootMenu", "AccMenu" })
            {
                // The menus are opened one after another with no return in between. Each tap has
                // to rebuild the choice panel for its own menu.
                var look = Launch.Do("tap DressupMenuControl.OnClickDressButton " + menu, "look choicePanel");
                Assert.Contains("categoryLabel \"" + DressCategory.Category.getCategoryName(menu) + "\"", look);
                var categories = DressCategory.Category.getCategoriesByMenu(menu);
                foreach (var category in categories)
                {
                    Assert.Contains(category + " [icon_" + category + "(Clone)]", look);
                }
                var items = DressupModel.Instance.GetItemsByCategory(categories[0]);
                Assert.NotEmpty(items);
                // Rows are counted by the first category's prefix, so every item of that category
                // must have exactly one row.
                Assert.Equal(items.Count, Count(look, "dress [" + categories[0] + "_"));
            }
        });
    }

    [Fact]
    public void ACategoryListsOnlyItsUnlockedItemsWithTheEquippedOneChecked()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu", "look container");
            Assert.Contains("dress [fh_01]", look);
            // fh_02 must not appear anywhere in the list, not even hidden.
            Assert.DoesNotContain("fh_02", look);
            // Switching to dr and back to in rebuilds the list, so the checkmark on in_02 has to
            // come from the model rather than from the old rows.
            Launch.Do("tap DressupMenuControl.OnClickDressButton OutfitMenu", "click in_02", "click dr", "click in");
            look = Launch.Do("look container");
            // The exact tree shows that in_00, the initial inner, has no row. Only in_02 carries
            // the checkmark.
            Assert.Equal("container\n  in_01\n    button\n    dress [in_01]\n  in_02\n    button\n    dress [in_02]\n    checkmark\n", look);
            // The initial bottom is also left out of its category's list.
            Assert.DoesNotContain("bo_00", Launch.Do("click bo", "look container"));
        });
    }

    [Fact]
    public void AnItemClickedIsWornAndClickedAgainTakenOff()
    {
        Launch.Fresh(() =>
        {
            Assert.Contains("frontHair [fh_01(Clone)]", Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu", "click fh_01", "look avatar"));
            Assert.Equal("fh_01", Worn()["fh"]);
            Assert.DoesNotContain("frontHair", Launch.Do("click fh_01", "look avatar"));
            // Taking an item off removes the "fh" key entirely or leaves it empty. In both cases
            // Worn drops it.
            Assert.False(Worn().ContainsKey("fh"));
        });
    }

    [Fact]
    public void ADressAndTheInnerOrBottomExcludeEachOtherWithTheInitialPartsBack()
    {
        Launch.Fresh(() =>
        {
            // in_01 is worn before the dress. Taking the dress off must restore the initial in_00,
            // not in_01.
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton OutfitMenu", "click in_01", "click dr", "click dr_01");
            // A dress removes both the inner and the bottom. The skin stays.
            Assert.Equal(new Dictionary<string, string> { { "sk", "sk_00" }, { "dr", "dr_01" } }, Worn());
            Launch.Do("click dr_01");
            Assert.Equal(new Dictionary<string, string> { { "in", "in_00" }, { "bo", "bo_00" }, { "sk", "sk_00" } }, Worn());
            // Wearing an inner over a dress removes the dress and brings back the initial bottom.
            Launch.Do("click dr_00", "click in", "click in_02");
            Assert.Equal(new Dictionary<string, string> { { "in", "in_02" }, { "bo", "bo_00" }, { "sk", "sk_00" } }, Worn());
            // Wearing a bottom over a dress brings back the initial inner.
            Launch.Do("click dr", "click dr_00", "click bo", "click bo_01");
            Assert.Equal(new Dictionary<string, string> { { "in", "in_00" }, { "bo", "bo_01" }, { "sk", "sk_00" } }, Worn());
        });
    }

    [Fact]
    public void TailHairAndBackHairExcludeEachOther()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton HeadMenu", "click bh", "click bh_01", "click th", "click th_00", "look avatar");
            Assert.Contains("leftTailHair [th_00(Clone)]", look);
            Assert.DoesNotContain("backHair", look);
            look = Launch.Do("click bh", "click bh_01", "look avatar");
            Assert.Contains("backHair [bh_01(Clone)]", look);
            // "TailHair" matches both the left and the right tail hair.
            Assert.DoesNotContain("TailHair", look);
        });
    }

    [Fact]
    public void PairsDressTheLeftTheRightOrBothSidesAndKeepTheirCheckmark()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnClickDressButton FaceMenu");
            // Pair mode 0 dresses the left side and mode 1 dresses the right side.
            var look = Launch.Do("tap ChoicePanelController.OnPairEquipMode 0", "click ey_01", "tap ChoicePanelController.OnPairEquipMode 1", "click ey_00", "look avatar");
            Assert.Contains("leftEye [ey_01(Clone)]", look);
            Assert.Contains("rightEye [ey_00(Clone)]", look);
            look = Launch.Do("tap ChoicePanelController.OnPairEquipMode 2", "click ey_01", "look avatar");
            Assert.Contains("leftEye [ey_01(Clone)]", look);
            Assert.Contains("rightEye [ey_01(Clone)]", look);
            // The list is rebuilt through another category, and the pair item must stay checked.
            Assert.Contains("dress [ey_01]\n    checkmark", Launch.Do("click eb", "click ey", "look container"));
            // Clicking the worn pair item again in mode 2 takes it off both sides.
            Assert.DoesNotContain("Eye", Launch.Do("click ey_01", "look avatar"));
        });
    }

    [Fact]
    public void TheSkinButtonGoesThroughTheUnlockedSkins()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            // Two unlocked skins, so the third press wraps back to sk_01.
            foreach (var skin in new[] { "sk_01", "sk_00", "sk_01" })
            {
                Assert.Contains("skin [" + skin + "(Clone)]", Launch.Do("tap DressupMenuControl.OnChangeSkin", "look avatar"));
            }
        });
    }

    [Fact]
    public void SavingShowsTwoFreeSlotsKeepsTheOutfitAndALockedSlotOpensTheShop()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnSaveAvatar", "look saveSlotPanel");
            Assert.Equal(2, Count(look, "[slotEmpty(Clone)]"));
            // Ten slots in all on fresh data: two free and eight locked.
            Assert.Equal(8, Count(look, "[slotLock(Clone)]"));
            // Button #1 writes avatar_slot_id_01.bin.
            Launch.Do("tap DressupMenuControl.OnClickDressButton OutfitMenu", "click dr", "click dr_01", "tap DressupMenuControl.OnSaveAvatar", "tap AvatarSlotButton#1.ChooseAvatar");
            Assert.Equal("dr_01", SaveManager.LoadDictionary<string>("avatar_slot_id_01.bin")["dr"]);
            look = Launch.Do("tap DressupMenuControl.OnSaveAvatar", "look saveSlotPanel");
            Assert.Contains("[slotOccupied(Clone)]\n      dressContainer\n      innerOrDress [dr_01(Clone)]", look);
            // Slot #2 is locked on fresh data, so choosing it asks to buy more slots.
            look = Launch.Do("tap AvatarSlotButton#2.ChooseAvatar", "look CommonPopup(Clone)");
            Assert.Contains("\"Do you want to purchase more slots?\"", look);
            Assert.Contains("maxSlotButton", Launch.Do("tap PopupButton#1.OnClick", "look PurchasePopup_Android(Clone)"));
        });
    }

    [Fact]
    public void LoadingAsksForASaveFirstThenDressesAsSavedAfterARestart()
    {
        // Both runs share one data folder, so the second run starts from what the first one saved.
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            Assert.Contains("\"Please save at least one avatar.\"", Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnLoadAvatar", "look CommonPopup(Clone)"));
            Launch.Do("tap PopupButton.OnClick", "tap DressupMenuControl.OnClickDressButton FaceMenu", "tap ChoicePanelController.OnPairEquipMode 0", "click ey_01");
            // The skin is changed to sk_01 before saving, so the load has to restore it.
            Launch.Do("tap DressupMenuControl.OnChangeSkin", "tap DressupMenuControl.OnSaveAvatar", "tap AvatarSlotButton#0.ChooseAvatar");
        });
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap DressupMenuControl.OnLoadAvatar", "tap AvatarSlotButton#0.ChooseAvatar");
            // Only the left eye shows, because the eye was worn in pair mode 0.
            Assert.Equal("avatar\n  skin [sk_01(Clone)]\n  inner [in_00(Clone)]\n  bottom [bo_00(Clone)]\n  leftEye [ey_01(Clone)]\n", Launch.Do("look avatar"));
            // The full dictionary is compared, including empty slots, so the saved file and the
            // model must agree on every key.
            Assert.Equal(SaveManager.LoadDictionary<string>("avatar_slot_id_00.bin"), DressupModel.Instance.CurrentEquipItems());
            // The skin cycle goes on from the loaded skin, so sk_01 is followed by sk_00.
            Assert.Contains("skin [sk_00(Clone)]", Launch.Do("tap DressupMenuControl.OnChangeSkin", "look avatar"));
            Assert.Contains("dress [ey_01]\n    checkmark", Launch.Do("tap DressupMenuControl.OnClickDressButton FaceMenu", "look container"));
        });
    }

    [Fact]
    public void OnceAllSlotsAreBoughtEverySlotIsFree()
    {
        Launch.Fresh(() =>
        {
            // The purchase below counts as paid, and the ten free slots asserted after it depend
            // on that.
            UnityEngine.Purchasing.UnityPurchasing.SetPaidForTests(true);
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnPurchase", "tap PurchasePopup.OnMoreSlot");
            var look = Launch.Do("tap DressupMenuControl.OnSaveAvatar", "look saveSlotPanel");
            Assert.Equal(10, Count(look, "[slotEmpty(Clone)]"));
            Assert.DoesNotContain("slotLock", look);
        });
    }

    [Fact]
    public void TheInterstitialAndTheReviewComeAtTheScriptsCounts()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            for (var i = 1; i <= 9; i++)
            {
                // The interstitial comes on the ninth skin change and on none before it.
                Assert.Equal(i == 9, Launch.Do("tap DressupMenuControl.OnChangeSkin").Contains("Ads: interstitial shown"));
            }
            Launch.Do("tap DressupMenuControl.OnClickDressButton HeadMenu");
            for (var i = 1; i <= 11; i++)
            {
                // Each click toggles fh_01 on or off. The rate popup comes on the eleventh click.
                Assert.Equal(i == 11, Launch.Do("click fh_01", "look").Contains("RatePopup"));
            }
        });
    }
}
