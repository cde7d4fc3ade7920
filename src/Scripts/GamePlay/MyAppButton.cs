/*
 * List entry that shows an app's icon and name and opens its stored link when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyAppButton : MonoBehaviour {
    #region Serialize Poperty
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text label;
    #endregion

    #region Property
    private string url = "";
    #endregion

    public void SetContent(MyApp app) {
        icon.sprite = SpriteModel.Instance.GetUISpriteByName(app.IconName);
        label.text = app.Name;
        url = app.AndroidUrl;
    }

    public void OnClick() {
        // Before SetContent runs, url is still the empty string.
        Application.OpenURL(url);
    }
}
