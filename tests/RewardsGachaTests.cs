/*
 * Drives the game through Launch.Do command strings and checks the text dumps they return against
 * the state of RoomModel, DressupModel and GachaManager, for the rewarded-video popup and the
 * gacha popup. Icons and Owned turn a dump or an id into something comparable, so a test can match
 * what the screen lists with what the models hold. Tests that take a Launch.NewData object run
 * twice over it, and the second run must see what the first one earned.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class RewardsGachaTests
{
    /// <summary>
    /// All seven reward ids in the order Icons returns them, so a complete dump can be compared
    /// with Assert.Equal.
    /// </summary>
    static readonly string[] RewardItems = { "ba_01", "bg_03", "ea_01", "hr_02", "obj_03", "obj_04", "ta_01" };

    static string[] Icons(string look)
    {
        // Captures each word after "icon [" and sorts the results. A dump showing icon [obj_03]
        // and then icon [ba_01] yields ba_01, obj_03. Other bracketed images, such as itemImage,
        // are not captured.
        return Regex.Matches(look, @"icon \[(\w+)\]").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(x => x).ToArray();
    }

    static bool Owned(string id)
    {
        // Room items are looked up by the text before the first underscore, so obj_04 searches
        // category obj. Every other id uses its first two characters, so hr_02 searches hr.
        if (id.StartsWith("bg_") || id.StartsWith("obj_"))
        {
            return RoomModel.Instance.GetItemByCategory(id.Split('_')[0]).Any(s => s.name == id);
        }
        return DressupModel.Instance.GetItemsByCategory(id.Substring(0, 2)).Any(s => s.name == id);
    }

    static int Got()
    {
        return GachaManager.Instance.AlreadyGotIds().Count;
    }

    [Fact]
    public void RewardsPopupShowsSamplesRuleAndShop()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnRewards", "look RewardsPopup(Clone)");
            Assert.All(new[] { "hr_02", "ta_01", "bg_03", "obj_04" }, id => Assert.Contains("[" + id + "]", look));
            Assert.DoesNotContain("emptyListMessage", look);
            Assert.Contains("same as 0.25.", Launch.Do("tap RewardVideoPopup.OnRule", "look CommonPopup(Clone)"));
            Assert.Contains("PurchasePopup_Android(Clone)", Launch.Do("tap RewardVideoPopup.OnShowPurchasePopup", "look"));
        });
    }

    [Fact]
    public void WatchingTheVideoGivesANewSetThatIsListedAndOwned()
    {
        Launch.Fresh(() =>
        {
            var log = Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnRewards", "tap RewardVideoPopup.OnClickWatch", "look ItemListPopup(Clone)");
            Assert.Contains("Ads: rewarded shown", log);
            Assert.Contains("\"You Got Rewards!\"", log);
            Assert.NotEmpty(Icons(log));
            Assert.All(Icons(log), id => Assert.True(Owned(id), id));
            // After one set is given, the two models together must report 3 sets still available.
            // This matches the next test, where four watches empty the list.
            Assert.Equal(3, DressupModel.Instance.GetAvailableRewardsCount() + RoomModel.Instance.GetAvailableRewardsCount());
        });
    }

    [Fact]
    public void EachRewardSetIsGivenOnceAndKeptAfterARestartThenThePopupIsEmpty()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay");
            for (var i = 0; i < 4; i++)
            {
                Launch.Do("tap GamePlayController.OnRewards", "tap RewardVideoPopup.OnClickWatch");
            }
            // Because the sorted icons must equal RewardItems exactly, the four sets together give
            // each of the seven items once, with none missing or repeated.
            Assert.Equal(RewardItems, Icons(Launch.Do("look")));
        });
        Launch.Run(data, () =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnRewards", "look RewardsPopup(Clone)");
            Assert.Contains("emptyListMessage", look);
            Assert.DoesNotContain("scrollRect", look);
            Assert.All(RewardItems, id => Assert.True(Owned(id), id));
        });
    }

    [Fact]
    public void GachaPopupShowsSamplesRuleAndShop()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha", "look GachaPopup(Clone)");
            Assert.All(GachaManager.Instance.GetSample(), id => Assert.Contains("[" + id + "]", look));
            Assert.Contains("chance to get miss", Launch.Do("tap GachaPopup.OnRule", "look CommonPopup(Clone)"));
            // asked for again while it still closes, it shows once the closing one is gone
            CommonPopup.Instance.Close();
            Assert.Contains("chance to get miss", Launch.Do("tap GachaPopup.OnRule", "look CommonPopup(Clone)"));
            Assert.Contains("PurchasePopup_Android(Clone)", Launch.Do("tap GachaPopup.OnShowPurchasePopup", "look"));
        });
    }

    [Fact]
    public void ADrawnItemShowsAndIsInItsCategory()
    {
        Launch.Fresh(() =>
        {
            var look = Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha", "tap GachaPopup.OnDrawGacha", "look GotItemPopup(Clone)");
            // The drawn item's id is read from the itemImage entry. The test needs the first draw
            // of a fresh game to give an item, since an empty match fails both checks below.
            var id = Regex.Match(look, @"itemImage \[(\w+)\]").Groups[1].Value;
            Assert.Equal(new[] { id }, GachaManager.Instance.AlreadyGotIds());
            Assert.True(Owned(id), id);
        });
    }

    [Fact]
    public void TheItemListShowsEveryItemWithThoseGotChecked()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha", "tap GachaPopup.OnDrawGacha");
            var look = Launch.Do("tap GachaPopup.OnItemList", "look ItemListPopup(Clone)");
            var got = GachaManager.Instance.AlreadyGotIds().Single();
            Assert.All(GachaManager.Instance.GachaList(), g =>
            {
                Assert.Contains("icon [" + g.ImageName + "]", look);
                // An icon counts as checked only when checkMask follows it with nothing but
                // whitespace in between. It must be checked exactly for the item that was got.
                Assert.Equal(g.ImageName == got, Regex.IsMatch(look, @"icon \[" + g.ImageName + @"\]\s+checkMask"));
            });
        });
    }

    [Fact]
    public void TheFifthNewItemPromptsAReviewAndTheSixthShowsAnAd()
    {
        Launch.Fresh(() =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha");
            var seen = "";
            var reviews = 0;
            // Draws until six distinct items are got, with 2000 draws as a cap so that misses
            // cannot loop forever. Got is read after each draw, so ad@6 means the ad came on the
            // draw that brought the sixth item.
            for (var i = 0; i < 2000 && Got() < 6; i++)
            {
                var log = Launch.Do("tap GachaPopup.OnDrawGacha", "look");
                seen += log.Contains("Ads: interstitial shown") ? "ad@" + Got() + " " : "";
                // The rate popup counts as new when this draw's dump mentions RatePopup more often
                // than the previous draw's dump did.
                seen += Regex.Matches(log, "RatePopup").Count > reviews ? "review@" + Got() + " " : "";
                reviews = Regex.Matches(log, "RatePopup").Count;
            }
            // Only the fifth new item may bring the rate popup, and only the sixth the ad; misses
            // bring neither.
            Assert.Equal("review@5 ad@6 ", seen);
        });
    }

    [Fact]
    public void EachGachaItemComesOnceByWeightAndIsKeptAfterARestart()
    {
        var data = Launch.NewData();
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha");
            for (var i = 0; i < 2000 && Got() < 6; i++)
            {
                Launch.Do("tap GachaPopup.OnDrawGacha");
            }
            Assert.Equal(6, Regex.Matches(Launch.Do("look"), "GotItemPopup").Count);
        });
        Launch.Run(data, () =>
        {
            Launch.Do("tap TitleController.OnGamePlay", "tap GamePlayController.OnGacha");
            for (var i = 0; i < 50; i++)
            {
                Launch.Do("tap GachaPopup.OnDrawGacha");
            }
            var look = Launch.Do("look");
            Assert.Contains("\"You Missed!\"", look);
            Assert.DoesNotContain("GotItemPopup", look);
            // Items with a DropPercent of zero must never be owned, and every item with a positive
            // weight must be owned, so the weight alone decides what the draws can give.
            Assert.All(GachaManager.Instance.GachaList(), g => Assert.Equal(g.DropPercent > 0, Owned(g.ImageName)));
        });
    }
}
