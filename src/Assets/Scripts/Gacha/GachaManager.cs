/*
 * Runs the gacha draw and remembers which prizes the player already owns. A lazily created
 * singleton loads the prize table from gacha.json, rebuilds the owned set from ids saved through
 * SaveManager, and fetches every prize sprite once. GetGacha draws a weighted prize with Rand. It
 * returns the prize only when it is new, and in that case it saves the updated owned list and
 * advances the counter that triggers interstitial ads and review prompts. A repeat draw returns
 * null, which callers show as a miss.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System;
using UnityEngine;

public class GachaManager : MonoBehaviour
{
    /// <summary>
    /// Guards the lazy creation in Instance so only one GachaManager object is built.
    /// </summary>
    static readonly object lockObject = new object();
    static GachaManager instance;

    GachaMaster master;
    /// <summary>
    /// Owned prizes. Loaded by matching saved ImageName strings against the master table, and saved
    /// back as ImageName strings.
    /// </summary>
    HashSet<Gacha> alreadyGotItems = new HashSet<Gacha>();
    const string kAlreadyGotGachaKey = "kAlreadyGotGachaKey";
    List<Sprite> allSprites = new List<Sprite>();

    // Gacha Per Day
    Dictionary<string, int> gachaAvailableOnDates = new Dictionary<string, int>();
    const int maxGachaAvailablePerDay = 5;
    const string dateFormat = "dd_MM_yyyy";
    const string gachaAvailableDateSavedFileName = "gachaAvailableDates.bin";

    // Ads and Review
    int countDownTosShowAds = 0;
    const int showAdsAtCount = 5;
    /// <summary>
    /// Counter values at which a review prompt is shown, i.e. the 5th, 9th, 13th and 21st new prize
    /// of a session.
    /// </summary>
    List<int> showReviewPopupAt = new List<int>{ 4, 8, 12, 20 };

    public static string ClosetType = "closet";
    public static string BackgroundType = "background";
    public static string RoomType = "room";

    /// <summary>
    /// Creates a hidden, scene-persistent GameObject on first access and runs SetUp on it before
    /// returning it, so callers always get a loaded table unless SetUp quit.
    /// </summary>
    public static GachaManager Instance
    {
        get
        {
            lock (lockObject)
            {
                if (instance == null)
                {
                    instance = new GameObject("GachaManager").AddComponent<GachaManager>();
                    instance.name = "GachaManager"; // just for consistent with other classes
                    instance.SetUp();
                    DontDestroyOnLoad(instance);
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }

            return instance;
        }
    }

    void SetUp() {
        // When the table cannot be loaded, the app quits and the rest of setup is skipped.
        this.master = Util.LoadJson<GachaMaster>("gacha.json");
        if (master == null)
        {
            Debug.Log("Data is broken!");
            Application.Quit();
            return;
        }

        var keys = SaveManager.LoadIds(kAlreadyGotGachaKey);
        // An owned entry is matched by ImageName, so saved ids that are no longer in the table are
        // dropped.
        var alreadyGot = master.Gachas.Where(x => keys.Any(y => y == x.ImageName));
        alreadyGotItems = new HashSet<Gacha>(alreadyGot);

        var ids = master.Gachas.Select(x => x.ImageName).ToArray();
        // Sprites are requested in master-table order for every prize, owned or not.
        allSprites = DressupModel.Instance.GetSpritesByIdList(ids);
    }

    public List<Gacha> GachaList() {
        // Highest weight first; the master array itself is not reordered.
        return master.Gachas.OrderByDescending(x => x.DropPercent).ToList();
    }

    public List<Sprite> GetGachaSprites() {
        return allSprites;
    }

    public List<string> AlreadyGotIds() {
        // Read from a HashSet, so the order of the ids is not defined.
        var ids = alreadyGotItems.Select(x => x.ImageName).ToList();
        return ids;
    }

    public string[] GetSample() {
        return master.Samples;
    }

    public Gacha GetGacha() {
        // The draw may land on a prize the player already owns; that case falls through to return
        // null.
        Gacha gacha = Rand(master.Gachas.ToList());

        if (gacha != null && ! alreadyGotItems.Contains(gacha))
        {
            // Runs before the add, so the counter value it sees is the number of new prizes
            // already given this session.
            AutoShowAdsAndReview();

            alreadyGotItems.Add(gacha);
            // The whole owned list is written on each new prize, not just the added id.
            SaveManager.SaveIds(kAlreadyGotGachaKey, alreadyGotItems.Select(x => x.ImageName).ToList());
            return gacha;
        }

        return null;
    }

    /// <summary>
    /// Weighted pick: each prize is added to a pool round(DropPercent * 10) times, away from zero,
    /// so DropPercent 2.5 gives 25 copies and 0.04 gives 0 copies and can never be drawn. The pool
    /// is then reshuffled and its first element recorded over and over. The first prize to be
    /// recorded five times is returned, which favours prizes with more copies.
    /// </summary>
    Gacha Rand(List<Gacha> valueAndWeightList) {
        var listForShuffles = new List<Gacha>();
        foreach (var each in valueAndWeightList)
        {
            for (var i = 0; i < Math.Round(each.DropPercent * 10, MidpointRounding.AwayFromZero); i++)
            {
                listForShuffles.Add(each);
            }
        }

        var selecteds = new List<Gacha>();
        var alreadyHaveLessOrEqual80Percent = false;
        while (!alreadyHaveLessOrEqual80Percent)
        {
            Shuffle.ShuffleList<Gacha>(listForShuffles);
            var gacha = listForShuffles[0];
            selecteds.Add(gacha);

            // Grouping only starts once five picks exist, since no prize can reach five before
            // that.
            if (selecteds.Count >= 5)
            {
                foreach (var count in (from x in selecteds
                         group x by x into g
                         select new {
                    Data = g.Key,
                    Count = g.Count()
                }).ToList())
                {
                    if (count.Count == 5)
                    {
                        alreadyHaveLessOrEqual80Percent = true;
                        return count.Data;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false once today's stored count equals maxGachaAvailablePerDay. For a date with no
    /// entry, it returns false if any stored, parseable date is later than today, which blocks
    /// draws after the device clock is moved back. Otherwise it returns true.
    /// </summary>
    public bool IsGachaAvailable() {
        // check date
        var now = System.DateTime.Now.ToString(dateFormat, CultureInfo.InvariantCulture);
        if (gachaAvailableOnDates.Keys.Contains(now))
        {
            // has used this date.
            if (gachaAvailableOnDates[now] == maxGachaAvailablePerDay)
            {
                return false;
            }
        }
        else {
            DateTime newDate = DateTime.ParseExact(now, dateFormat, CultureInfo.InvariantCulture);
            DateTime oldDate;
            foreach (var item in gachaAvailableOnDates.Keys)
            {
                // Keys that do not parse in dateFormat are skipped instead of throwing.
                if (DateTime.TryParseExact(item, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out oldDate) )
                {
                    if (DateTime.Compare(newDate, oldDate) < 0) {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Example: counter values 0 to 3 do nothing, 4 prompts a review, 5 shows an interstitial, 8
    /// prompts again and 10 shows the next ad. Zero is excluded from the ad check because 0 % 5 is
    /// also 0.
    /// </summary>
    void AutoShowAdsAndReview() {
        if (countDownTosShowAds > 0 && countDownTosShowAds % showAdsAtCount == 0) {
            AdmobsHelper.Instance.ShowInterstitial();
        }

        if (showReviewPopupAt.Contains(countDownTosShowAds))
        {
            Util.PromptReview();
        }
        countDownTosShowAds += 1;
    }
}
