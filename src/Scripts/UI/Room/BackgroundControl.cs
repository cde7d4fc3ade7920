/*
 * Shows the room background texture: it restores the saved one on start, and on request cycles to
 * the next owned background and advances the full-screen ad countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundControl : MonoBehaviour {

  [SerializeField]
  private RawImage bg;

  private void Start() {
    string name = RoomModel.Instance.GetLastTimeBackgroundName();
    if(name.Length > 0){
      ChangeBackground(name);
    }
  }

  public void OnChangeBackground() {
    ChangeBackground(RoomModel.Instance.ChangBackground());

    AdmobsHelper.Instance.CountDownForFullScreenAds();
  }

  private void ChangeBackground(string bgName) {

    var path = "Room/Backgrounds/" + bgName;
    bg.texture = Resources.Load<Texture>(path);
  }
}
