/*
 * Lazily built singleton holding room backgrounds and decorations. Setup loads the sprite atlas,
 * splits the sprites into background and decoration lists by name prefix and reads
 * RoomMaster.json. It then restores the owned id set and the last background position and builds
 * the pool of unclaimed reward sets. Owned ids grow through purchases and rewards via SaveData,
 * which saves the whole set each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

#pragma warning disable 0649
public class RoomModel : MonoBehaviour {

	public static string BACKGROUND = "bg";
	public static string DECO = "obj";

	private RoomMaster master;
	/// <summary>
	/// Keys are the BACKGROUND and DECO prefixes. The lists are sorted by name and include unowned
	/// sprites, which queries filter against availableIds.
	/// </summary>
	private Dictionary<string, List<Sprite>> spriteTable = new Dictionary<string, List<Sprite>>();
	private List<Sprite> allSprites = new List<Sprite>();
	private HashSet<string> availableIds = new HashSet<string>();
	private const string kUserSavedData = "kUserSavedData";

	private List<CollectionSet> availableRewards = new List<CollectionSet>();
	private HashSet<string> gotRewardIds = new HashSet<string>();

	#region
	private static RoomModel instance;

	private static readonly object lockObject = new object();

	public static RoomModel Instance {
		get {
			lock (lockObject) {
				if (instance == null) {
					instance = new GameObject("RoomModel").AddComponent<RoomModel>();
					instance.name = "RoomModel";
					DontDestroyOnLoad (instance);
					instance.Setup();
					instance.hideFlags = HideFlags.HideAndDontSave;
				}
			}
			return instance;
		}
	}
	#endregion

	private SpriteAtlas atlas;

	private void Setup() {

		atlas = Resources.Load<SpriteAtlas>("Room/RoomAtlas");

		var sprites = atlas.GetSprites().ToList();

		allSprites = sprites.Select(x => x.CleanedSprite()).OrderBy(x => x.name).ToList();

    var categories = new string[] {BACKGROUND, DECO};
    foreach (var category in categories) {
      var spritesByType = allSprites
        .Where(x => x.name.StartsWith(category, StringComparison.Ordinal)).Select(x => x.CleanedSprite()).OrderBy(x => x.name).ToList();

      spriteTable.Add(category, spritesByType);
    }

		master = Util.LoadJson<RoomMaster>("RoomMaster.json");

		if (master == null) {
			Application.Quit();
		}

		availableIds = SaveManager.LoadIds(kUserSavedData);

		// An empty saved set, as on a first launch, is seeded with the free ids.
		if (availableIds.Count == 0) {
			availableIds.UnionWith(master.Free);
		}
		// Resumes cycling from the saved background's position among owned backgrounds; a missing
		// or empty name gives FindIndex -1, which is raised to 0. This needs spriteTable and
		// availableIds to be filled first.
		currentBackgroundIndex = Math.Max(0, GetItemByCategory(BACKGROUND).FindIndex(x => x.name == GetLastTimeBackgroundName()));

		gotRewardIds = SaveManager.LoadIds(kGotRoomDecoRewards);
		// Sets already claimed stay out of the pool, so a claimed set is not drawn again.
		foreach (var item in master.Rewards) {
			if (!gotRewardIds.Contains(item.Identifier)) {
				availableRewards.Add(item);
			}
		}
	}

	public List<Sprite> GetItemByCategory(string category) {
		return spriteTable[category].Where(x => availableIds.Any(y => y == x.name)).ToList();
	}

	private int currentBackgroundIndex = 0;

	private void SaveData(string[] items) {
		availableIds.UnionWith(items);
		SaveManager.SaveIds(kUserSavedData, availableIds);
	}

	public bool PurchaseRoomItemsSuccess(string id) {
		// Returns false for identifiers that aren't room packs, so PurchaseModel can tell whether
		// this model granted anything.
		var target = master.Paids.Where(x => x.Identifier == id).FirstOrDefault();
		if (target != null) {
			SaveData(target.ItemList);
			return true;
		} else {
			return false;
		}
	}

	public List<Sprite> GetSpritesByIdList(string[] list) {
		// Results follow the name order of allSprites, not the order of list, and ids with no
		// sprite are skipped.
		return allSprites.Where(x => list.Contains(x.name)).ToList();
	}

	private const string kLastTimeAtBackground = "kLastTimeAtBackground";
  public string GetLastTimeBackgroundName() {
    return SaveManager.LoadIdString(kLastTimeAtBackground, "");
  }

  public string ChangBackground() {

    currentBackgroundIndex++;

    var backgrounds = spriteTable[BACKGROUND]
      .Where(x => availableIds.Contains(x.name))
      .ToList();

    // Wraps past the last owned background: with three owned, index 2 advances to 3 and becomes 0.
    if (currentBackgroundIndex > (backgrounds.Count - 1)) {
      currentBackgroundIndex = 0;
    }

    var selected = backgrounds[currentBackgroundIndex].name;

		SaveManager.SaveIdString(kLastTimeAtBackground, selected);

    return selected;
  }

  public List<Sprite> GetRewardsSampleList() {
    return GetSpritesByIdList(master.RewardsSample);
  }

	private const string kGotRoomDecoRewards = "kGotRoomDecoRewards";

	public int GetAvailableRewardsCount() {
		return availableRewards.Count();
	}

	/// <summary>
	/// Picks a random unclaimed set (Random.Range with int bounds excludes the upper one), marks it
	/// claimed, grants its items, removes it from the pool and saves. Any exception is printed and
	/// yields an empty list, which RewardVideoPopup reports as an error.
	/// </summary>
	public List<Sprite> GenerateReward() {

    try {
			int randomIndex = UnityEngine.Random.Range(0, availableRewards.Count);

			if (randomIndex > (availableRewards.Count - 1)) {
				randomIndex = availableRewards.Count - 1;
			}

			CollectionSet target = availableRewards[randomIndex];

			gotRewardIds.Add(target.Identifier);
			SaveData(target.ItemList);
			availableRewards.RemoveAt(randomIndex);

      SaveManager.SaveIds(kGotRoomDecoRewards, gotRewardIds);

			return GetSpritesByIdList(target.ItemList);
    } catch (Exception e) {
      print(e);
      return new List<Sprite>();
    }
  }
}
