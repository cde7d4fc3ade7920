/*
 * Title scene. It fills a horizontal list with app buttons, sets up ads using the remove-ads
 * purchase state, and opens gameplay only when Util.DidMeetRequirementToPlay allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleController : MonoBehaviour {

    #region Serialize Property
    [SerializeField]
    private ScrollRect scroll;
    #endregion

    #region Unity Function
    void Start() {
        var list = Util.GetMyApps();
        // Builds one MyAppButton per app and fills each from its MyApp entry.
        scroll.content.gameObject.CreateScrollList<MyApp, MyAppButton>(list, "Prefabs/MyAppButton", (MyApp a, MyAppButton b) => {
            b.SetContent(a);
        });
        // Called after the list is built, so the layout is recomputed before the view is set to
        // the left edge.
        scroll.ScrollToLeft();
        AdmobsHelper.Instance.Setup(PurchaseModel.Instance.IsRemoveAds());
        // Called for its side effects; the result is ignored here.
        Util.DidMeetRequirementToPlay();
    }
    #endregion

    #region Button Event Handler
    public void OnGamePlay() {
        if (Util.DidMeetRequirementToPlay()) {
            SceneControl.Instance.GotoScene("GamePlay");
        }
    }

    public void OnPrivacyPolicy() {
        Application.OpenURL("http://appstudio.example/privacy_android");
    }

    public void OnTwitter() {
        Util.OnFollowTwitter();
    }

    public void OnExit() {
        Application.Quit();
    }

    #endregion
}
