/*
 * Main menu of the gameplay scene. Most handlers open a popup or change scene, and the reward,
 * gacha and room actions first check Util.DidMeetRequirementToPlay.
 */
using UnityEngine;

public class GamePlayController : MonoBehaviour {

    #region Serialize Property
    [SerializeField]
    private ShareButton shareButton;
    [SerializeField]
    private GameObject[] buttons;
    #endregion

    #region Unity Function
    void Start() {
        // The first callback hides every object in buttons and the second shows them again.
        shareButton.Setup(() => {
            ActiveMenu(false);
        }, () => {
            ActiveMenu(true);
        });
    }
    #endregion

    private void ActiveMenu(bool state) {
        foreach (var item in buttons) {
            item.SetActive(state);
        }
    }

    #region Button Event Handler
    /// <summary>
    /// Purchase is the one handler here that skips the play-requirement check.
    /// </summary>
    public void OnPurchase() {
        PurchasePopup.Show();
    }

    public void OnRewards() {
        // When the requirement is not met, the handler does nothing.
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }
        RewardVideoPopup.Show();
    }

    public void OnGacha() {
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }
        GachaPopup.Show();
    }

    public void OnRoom() {
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }
        SceneControl.Instance.GotoScene("PhotoBooth");
    }
    #endregion
}
