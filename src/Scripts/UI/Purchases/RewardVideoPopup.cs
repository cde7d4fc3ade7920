/*
 * Rewarded-video popup that lists sample items from the room and closet reward pools and, after an
 * ad, grants one random reward set. Show gathers the samples and the count of unclaimed sets from
 * both models. Setup hooks the ad callback only when that count is above zero and otherwise shows
 * the empty message. The callback draws a set, shows what was won and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardVideoPopup : BasePopup {

  [SerializeField]
	protected GameObject emptyListMessage;

  /// <summary>
  /// Chance shown in the rules text: one over the number of unclaimed sets, so 4 sets give 0.25.
  /// </summary>
  private float itemProb;

	private void Awake() {
		InitForSlideType();
	}

  public static void Show() {
    var dressup = DressupModel.Instance;
		var room = RoomModel.Instance;
    var sample = room.GetRewardsSampleList();
    sample.AddRange(dressup.GetRewardsSampleList());

    var availableRewards = dressup.GetAvailableRewardsCount() + room.GetAvailableRewardsCount();

    Create<RewardVideoPopup>("Rewards/RewardsPopup").Setup(sample, availableRewards);
  }

  private void Setup(
    List<Sprite> sampleList, int availableBox) {

		if (availableBox > 0) {
    	itemProb = 1f / availableBox;

	    // Assignment replaces any handler left by an earlier popup, and the handler clears itself
	    // after one run.
	    AdmobsHelper.Instance.rewardsAdsCallback = null;
	    AdmobsHelper.Instance.rewardsAdsCallback = () => {

	      var rewards = GenerateRewards();

        if (rewards.Count > 0) {
          ItemListPopup.Show(rewards, "You Got Rewards!");
					Util.PromptReview();
        } else {
          CommonPopup.Instance.Show("Unknow Error. Please try Again");
        }

	      AdmobsHelper.Instance.rewardsAdsCallback = null;

	      OnClose();
	    };

			scrollRect.gameObject.SetActive(true);

	    scrollRect.content.gameObject
	    .CreateScrollList<Sprite, Image>(sampleList, "Prefabs/SimpleImage", (s, icon) => {
          icon.sprite = s;
      });

	    scrollRect.ScrollToLeft();

			emptyListMessage.SetActive(false);
		} else {
			scrollRect.gameObject.SetActive(false);
			emptyListMessage.SetActive(true);
		}

    ShowWithAnimation();
  }

  /// <summary>
  /// When both pools have sets, each pool is picked with even odds whatever its size, so 1 room set
  /// and 9 closet sets still give the room set half the time. An empty list means neither pool had
  /// sets.
  /// </summary>
  private List<Sprite> GenerateRewards() {
    var dressup = DressupModel.Instance;
    var room = RoomModel.Instance;

    var roomCount = room.GetAvailableRewardsCount();
    var dressupCount = dressup.GetAvailableRewardsCount();

    if (dressupCount > 0 && roomCount > 0) {
      var ran = UnityEngine.Random.Range(0, 2);
      if (ran == 0) {
        return room.GenerateReward();
      } else {
        return dressup.GenerateReward();
      }
    } else if (dressupCount > 0 && roomCount == 0) {
      return dressup.GenerateReward();
    } else if (dressupCount == 0 && roomCount > 0) {
      return room.GenerateReward();
    } else {
      return new List<Sprite>();
    }
  }

  public void OnClickWatch() {
    // The popup closes once the ad is shown; the reward is granted through the callback set in
    // Setup.
    if(AdmobsHelper.Instance.ShowRewardAds()) {
      OnClose();
    } else {
			CommonPopup.Instance.Show("Video Ads is not ready, yet. Please try again.");
    }
  }

	public void OnRule() {
		// The {0:0.##} format prints at most two decimals, so 1/3 appears as 0.33.
		var message = "Reward is given a set of items and randomly chosen with no-double (no duplicated). The content may vary from the samples. The Probabilities for all items are same as {0:0.##}. All rewards will be gone if you uninstall the app.";
		CommonPopup.Instance.Show(string.Format(message, itemProb));
	}

	public void OnShowPurchasePopup() {
		PurchasePopup.Show();
		OnClose();
	}
}
