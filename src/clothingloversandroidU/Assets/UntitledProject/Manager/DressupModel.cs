/*
 * Holds dress-up data in a singleton that is created on first use. Setup loads the dress atlas
 * into per-category sprite lists and a full list, then builds the avatar slots, then loads the
 * closet data that decides which item ids the player may use. Avatar slots sit in a list whose
 * index equals the slot id, and each unlocked slot is loaded from and saved to its own file. Free
 * items, purchased and reward collections and gacha results merge into availableIds, which filters
 * item lists and skin cycling. The equipped outfit is one dictionary keyed by category, or by
 * category and side mode for paired categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Value type: changing a slot means replacing its list entry, as SaveAvatar does.
/// </summary>
public struct AvatarSlot
{
    public int SlotId;
    public bool IsUnlocked;
    public Dictionary<string, string> Cloth;
    public AvatarSlot(int slotId, bool isUnlocked, Dictionary<string, string> cloth)
    {
        SlotId = slotId;
        IsUnlocked = isUnlocked;
        Cloth = cloth;
    }
}

public class DressupModel: MonoBehaviour
{
    private int maxSlot = 10;
    private List<AvatarSlot> slots = new List<AvatarSlot>();
    private int availableSlotMaxId = 2;
    private string GetSlotName(int slotId)
    {
        // Zero-pads the id to two digits, so slot 3 becomes avatar_slot_id_03.bin.
        return $"avatar_slot_id_{slotId:00}.bin";
    }
    protected void InitAllAvatarSlots()
    {
        slots.Clear();
        // With the purchase, all 10 slots are unlocked; without it, only slots 0 and 1 are
        // unlocked and loaded from disk.
        int availableSlot = PurchaseModel.Instance.IsMaxSlot() ? maxSlot : availableSlotMaxId;
        for (int i = 0; i < availableSlot; ++i)
        {
            var item = SaveManager.LoadDictionary<string>(this.GetSlotName(i));
            if (item == null)
            {
                item = new Dictionary<string, string>();
            }
            var avatarSlot = new AvatarSlot(i, true, item);
            slots.Add(avatarSlot);
        }
        // Pads the list with locked, empty slots up to maxSlot, so slot i always sits at index i
        // for SaveAvatar and GetAvatar.
        for (int i = slots.Count; i < maxSlot; ++i)
        {
            var avatarSlot = new AvatarSlot(i, false, new Dictionary<string, string>());
            slots.Add(avatarSlot);
        }
    }

    public List<AvatarSlot> GetAvatarSlots()
    {
        // Returns the live list, not a copy.
        return slots;
    }

    public List<AvatarSlot> GetAvailableSlots()
    {
        return slots.Where(x => x.IsUnlocked && x.Cloth.Count > 0).ToList();
    }

    public void SaveAvatar(int slotId, Dictionary<string, string> equipment = null)
    {
        var item = equipment ?? _currentEquippedItems;
        // Copies the items so later equip changes don't alter the saved slot.
        var dict = new Dictionary<string, string>(item);
        SaveManager.SaveDictionary<string>(dict, this.GetSlotName(slotId));
        // Marks the slot unlocked whatever its previous state; slotId must be within the list.
        slots[slotId] = new AvatarSlot(slotId, true, dict);
    }

    public Dictionary<string, string> GetAvatar(int slotId)
    {
        // Returns the stored dictionary itself, so changes by the caller alter the slot in memory.
        return slots[slotId].Cloth;
    }

    public void UnlockAllSlot()
    {
        // Re-runs slot setup, which unlocks every slot only if the purchase check now passes.
        InitAllAvatarSlots();
        DidUpdateSlotAfterPurchased = true;
    }

    #region Closet
    public bool DidUpdateSlotAfterPurchased = false;
    private ClosetMaster master;
    private UserCloset closet = new UserCloset();

    private const string userClosetJsonFileName = "UserClosetJsonFileName.json";

    void InitClosetViewModel()
    {
        // Order matters: both later steps read the loaded master and closet data.
        LoadClosetJson();
        InitRewardSprites();
        InitAvailableIds();
    }

    void LoadClosetJson()
    {
        master = Util.LoadJson<ClosetMaster>("ClosetMaster.json");
        if (master == null)
        {
            Debug.Log("Data is broken!");
            Application.Quit();
        }
        closet = SaveManager.LoadJsonFromDisk<UserCloset>(userClosetJsonFileName);
        // With no saved closet, an empty one is created and written to disk at once.
        if (closet == null)
        {
            closet = new UserCloset();
            UpdateCloset();
        }
    }

    HashSet<string> availableIds = new HashSet<string>();
    void InitAvailableIds()
    {
        // Starts from the free ids; purchase or reward ids missing from the master list add
        // nothing, and the set removes duplicates.
        List<string> unlockedIds = new List<string>(master.Free);

        foreach (var cid in closet.PurchasedList)
        {
            var pairSet = master.Paids.Where(x => x.Identifier == cid).FirstOrDefault();
            if (pairSet != null)
            {
                unlockedIds.AddRange(pairSet.ItemList);
            }
        }

        foreach (var rid in closet.UnlockedRewards)
        {
            var pairSet = master.Rewards.Where(x => x.Identifier == rid).FirstOrDefault();
            if (pairSet != null)
            {
                unlockedIds.AddRange(pairSet.ItemList);
            }
        }

        unlockedIds.AddRange(GachaManager.Instance.AlreadyGotIds());
        availableIds = new HashSet<string>(unlockedIds);
    }

    Dictionary<string, HashSet<Sprite>> rewardSprites = new Dictionary<string, HashSet<Sprite>>();

    List<Sprite> rewardsSamples = new List<Sprite>();
    void InitRewardSprites()
    {
        // Reward samples keep the atlas order of allSprites, not the order listed in the master
        // data.
        rewardsSamples = allSprites.Where(x => master.RewardsSample.Any(y => y == x.name)).ToList();
        var unlockedRewardIds = closet.UnlockedRewards;
        // The reward pool holds only rewards not yet unlocked, keyed by identifier, so
        // GenerateReward can't return a set twice.
        foreach (var reward in master.Rewards)
        {
            if (unlockedRewardIds.Contains(reward.Identifier))
            {
                continue;
            }
            var sprites = allSprites.Where(x => reward.ItemList.Any(y => y == x.name)).Select(x => x.TrimAlpha()).ToList();
            rewardSprites[reward.Identifier] = new HashSet<Sprite>(sprites);
        }
    }

    //Get dress item list by category name in selection panel
    public List<Sprite> GetItemsByCategory(string category)
    {
        // Throws for a category that isn't a base category; otherwise it keeps only sprites whose
        // names are in availableIds.
        var sprites = spriteTable[category].Where(x => availableIds.Any(y => y == x.name));
        if (category == "in") {
            // Hides the initial in and bo items from the choice list.
            sprites = sprites.Where(x => x.name != InitialOutfit["in"]).OrderBy(x => x.name);
        }
        if (category == "bo")
        {
            sprites = sprites.Where(x => x.name != InitialOutfit["bo"]).OrderBy(x => x.name);
        }
        return sprites.ToList();
    }

    void UpdateCloset()
    {
        SaveManager.SaveJsonToDisk(closet, userClosetJsonFileName);
    }

    //Get dress item list by array of ids assigned in member data
    public List<Sprite> GetSpritesByIdList(string[] list)
    {
        return allSprites.Where(x => list.Contains(x.name)).ToList();
    }
    public List<Sprite> GetRewardsSampleList()
    {
        return rewardsSamples;
    }

    public int GetAvailableRewardsCount()
    {
        return rewardSprites.Count();
    }

    public List<Sprite> GenerateReward()
    {
        try
        {
            // Range with int bounds excludes its maximum. With an empty pool it returns 0, the
            // clamp makes it -1, and ElementAt throws, so the catch returns an empty list.
            var random = UnityEngine.Random.Range(0, rewardSprites.Count);
            if (random > rewardSprites.Count - 1) {
                random = rewardSprites.Count - 1;
            }
            var selectedSet = rewardSprites.ElementAt(random);
            closet.UnlockedRewards.AddUnique(selectedSet.Key);
            foreach (var item in selectedSet.Value)
            {
                availableIds.Add(item.name);
            }
            // Copies the sprites before the set is removed from the pool, so the caller keeps
            // them.
            var sprites = new List<Sprite>(rewardSprites[selectedSet.Key]);
            UpdateCloset();
            rewardSprites.Remove(selectedSet.Key);
            return sprites;
        }
        catch(Exception e)
        {
            print(e);
            return new List<Sprite>();
        }
    }   

    //Used only for purchase
    public bool PurchaseClosetSuccess(string id)
    {
        // Returns false for an identifier that isn't a paid collection, without changing anything.
        var collection = master.Paids.Where(x => x.Identifier == id).FirstOrDefault();
        if (collection != null)
        {
            availableIds.UnionWith(collection.ItemList);
            closet.PurchasedList.AddUnique(collection.Identifier);
            UpdateCloset();
            return true;
        }
        return false;
    }
    //For admob rewarded
    public void AddNewCloset(string item)
    {
        availableIds.Add(item);
        UpdateCloset();
    }
    #endregion

    #region Singleton setup
    private static readonly object lockObject = new object();
    private static DressupModel instance;
    public static DressupModel Instance
    {
        get
        {
            // The lock keeps two threads from each creating a model; Setup runs inside it, before
            // the instance is handed out.
            lock (lockObject)
            {
                if (instance == null)
                {
                    instance = new GameObject("DressupModel").AddComponent<DressupModel>();
                    instance.name = "DressupModel";
                    DontDestroyOnLoad(instance);
                    instance.Setup();
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }
            return instance;
        }
    }
    void Setup()
    {
        atlas = Resources.Load<SpriteAtlas>("Dressup/DressupAtlas");
        var sprites = atlas.GetSprites();
        foreach(string category in DressCategory.Category.getAllBaseCategories())
        {
            // Uses an ordinal prefix match, so a sprite whose name starts with more than one base
            // category appears in each of those lists; a repeated category would make Add throw.
            var list = sprites.Where(x => x.name.StartsWith(category, System.StringComparison.Ordinal)).Select(x => x.CleanedSprite()).OrderBy(x => x.name).ToList();
            spriteTable.Add(category, list);
        }
        allSprites = sprites.Select(x => x.CleanedSprite()).OrderBy(x => x.name).ToList();
        InitAllAvatarSlots();
        InitClosetViewModel();
    }
    #endregion

    #region Dress-up
    public readonly Dictionary<string, string> InitialOutfit = new Dictionary<string, string>() {
        { "in", "in_00" },
        { "bo", "bo_00" },
        { "sk", "sk_00" }
    };

    SpriteAtlas atlas;
    public Dictionary<string, List<Sprite>> spriteTable = new Dictionary<string, List<Sprite>>();
    List<Sprite> allSprites = new List<Sprite>();
    
    public Sprite GetSpriteBy(string spriteName)
    {
        // Returns the atlas sprite directly, not the cleaned copies kept in spriteTable and
        // allSprites.
        return atlas.GetSprite(spriteName);
    }

    Dictionary<string, string> _currentEquippedItems = new Dictionary<string, string>();
    public string GetCurrentEquippedItems(string category)
    {
        string spriteName = "";
        // For a paired category the key is category, underscore, mode, so a category in mode 1
        // reads key category_1. TryGetValue resets spriteName, so the method returns null when
        // nothing is stored.
        _currentEquippedItems.TryGetValue(currentPairMode.ContainsKey(category) ? $"{category}_{currentPairMode[category]}" : category, out spriteName);
        return spriteName;
    }
    public void EmptyCurrentEquippedItems()
    {
        _currentEquippedItems.Clear();
    }
    public void UpdateEquipStatus(string category, string spriteName)
    {
        if (currentPairMode.Keys.Contains(category))
        {
            var mode = GetCurrentPairMode(category);
            string modeFormat = "{0}_{1}";
            // Any mode other than Both, Left or Right stores nothing for a paired category.
            if (mode == (int)PairMode.Both)
            {
                UpdateEquippedItems(string.Format(modeFormat, category, (int)PairMode.Both), spriteName);
            } else if (mode == (int)PairMode.Left)
            {
                UpdateEquippedItems(string.Format(modeFormat, category, (int)PairMode.Left), spriteName);
            } else if (mode == (int)PairMode.Right)
            {
                UpdateEquippedItems(string.Format(modeFormat, category, (int)PairMode.Right), spriteName);
            }
        } else
        {
            UpdateEquippedItems(category, spriteName);
        }
       
    }

    void UpdateEquippedItems(string category, string spriteName)
    {
        if (!_currentEquippedItems.ContainsKey(category))
        {
            _currentEquippedItems.Add(category, spriteName);
        }
        else
        {
            _currentEquippedItems[category] = spriteName;
        }
    }

    Dictionary<string, int> currentPairMode = new Dictionary<string, int>();
    List<string> _pairedCategories = new List<string>();
    public void SetPairedCategories(List<string> list)
    {
        // Copies the list and resets each listed category to Both; entries for categories not in
        // the new list stay in currentPairMode.
        _pairedCategories = new List<string>(list);
        // init default mode to both
        var mode = (int)PairMode.Both;
        foreach (var category in _pairedCategories)
        {
            currentPairMode[category] = mode;
        }
    }
    public List<string> PairedCategories
    {
        get => _pairedCategories;
    }
    public int GetCurrentPairMode(string category)
    {
        // Throws for a category whose mode was never set.
        return currentPairMode[category];
    }
    public void UpdateCurrentPairMode(string category, int mode)
    {
        currentPairMode[category] = mode;
    }
    int currentSkinIndex = 0;
    public string ChangeSkin()
    {
        var skinList = spriteTable["sk"].Where(x => availableIds.Contains(x.name)).ToList();
        // FindIndex gives -1 when no skin is equipped, so the first skin is chosen. With three
        // skins and the third equipped, the index becomes 3 and wraps to 0. At least one available
        // skin is required.
        currentSkinIndex = skinList.FindIndex(x => x.name == GetCurrentEquippedItems("sk")) + 1;
        if (currentSkinIndex > skinList.Count - 1)
        {
            currentSkinIndex = 0;
        }
        _currentEquippedItems["sk"] = skinList[currentSkinIndex].name;
        return skinList[currentSkinIndex].name;
    }
    public Dictionary<string, string> CurrentEquipItems()
    {
        return _currentEquippedItems;
    }
    #endregion
}
