/*
 * Runs the photo booth scene, where saved avatars and decoration sprites are placed in
 * avatarContainer and one selected object at a time is moved, rotated or scaled. The two panel
 * callbacks spawn objects. Tapping a spawned object makes it latestSelectObject, puts it in drag
 * mode and swaps the button menu for the control panel. EndAvatarControl and TrashOut release the
 * selection and restore the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PhotoBoothController : MonoBehaviour {

    #region Serialize Property

    [SerializeField]
    private GameObject avatarContainer;
    [SerializeField]
    private AvatarSlotPanel avatarSlotPanel;
    [SerializeField]
    private DecoPanel decoPanel;
    [SerializeField]
    private GameObject avatarControl;
    [SerializeField]
    private Slider scaleSlider;
    [SerializeField]
    private GameObject buttonMenu;
    [SerializeField]
    private Button moveButton;
    [SerializeField]
    private Button rotateButton;
    [SerializeField]
    private ShareButton shareButton;

    #endregion

    #region Constant Property
    private const int maxAvatarOnScene = 5;
    private const string catalogItemPrefabPath = "Prefabs/CatalogItemButton";
    /// <summary>
    /// Save key for the hint popup. The popup appears whenever the value stored under this key is
    /// not 999.
    /// </summary>
    private const string kNoNeedShowHowTodo = "kNoNeedShowHowTodo";
    private const int noNeedShowHowTodoId = 999;
    #endregion

    #region Property
    /// <summary>
    /// The one object the control panel acts on, or null when nothing is selected.
    /// </summary>
    private AvatarControl latestSelectObject;

    #endregion

    #region Unity Function
    void Start() {
        // Spawns an avatar prefab and attaches AvatarControl at runtime. The new object is
        // remembered but not put into any mode, and the control panel stays hidden until it is
        // tapped.
        avatarSlotPanel.ChooseItem = (AvatarSlot item) => {
            latestSelectObject = null;
            var newAvatar = avatarContainer.AddToParent<AvatarController>("Dressup/Avatar");
            latestSelectObject = newAvatar.gameObject.AddComponent<AvatarControl>();
            latestSelectObject.buttonAction = (AvatarControl x) => {
                // EndAvatarControl must run before the assignment, because it sets
                // latestSelectObject to null and would otherwise drop the new selection.
                EndAvatarControl();
                latestSelectObject = x;
                // Reading only x is enough because OnScaleChange always sets x and y to the same
                // value.
                scaleSlider.value = latestSelectObject.GetComponent<RectTransform>().localScale.x;
                MoveAvatar();
                OnAvatarControl(true);
            };
            newAvatar.ChangeOverallOutfit(item.Cloth, false);
            AdmobsHelper.Instance.CountDownForFullScreenAds();
        };

        decoPanel.ChooseItem = (Sprite item) => {
            latestSelectObject = null;
            // The deco prefab root must already carry AvatarControl, since AddToParent looks only
            // on the root.
            latestSelectObject = avatarContainer.AddToParent<AvatarControl>("Room/DecoItem");
            latestSelectObject.buttonAction = (AvatarControl x) => {
                EndAvatarControl();
                latestSelectObject = x;
                scaleSlider.value = latestSelectObject.GetComponent<RectTransform>().localScale.x;
                MoveAvatar();
                OnAvatarControl(true);
            };
            latestSelectObject.GetComponent<Image>().sprite = item;
            // The image takes the sprite's native pixel size.
            latestSelectObject.GetComponent<Image>().SetNativeSize();
            AdmobsHelper.Instance.CountDownForFullScreenAds();
        };

        avatarControl.SetActive(false);
        shareButton.Setup(()=> {
            buttonMenu.SetActive(false);
        }, () => {
            buttonMenu.SetActive(true);
        });

        if(SaveManager.LoadIdInt(kNoNeedShowHowTodo) != noNeedShowHowTodoId) {
            // Pressing the button stores 999, so the hint is not shown on later visits.
            var element = new ButtonElement("Do not show this again", (param) => {
                SaveManager.SaveIdInt(kNoNeedShowHowTodo, noNeedShowHowTodoId);
                CommonPopup.Instance.Close(null);
            }, null);
            CommonPopup.Instance.Show("You can move, scale and rotate object by tapping on the object to show the control panel.", element);
        }

    }

    #endregion

    /// <summary>
    /// Does nothing when nothing is selected. Otherwise it destroys the selection and hides the
    /// control panel.
    /// </summary>
    public void TrashOut() {
        if (latestSelectObject != null) {
            Destroy(latestSelectObject.gameObject);
            latestSelectObject = null;
            OnAvatarControl(false);
        }

    }

    #region Button Event Handler
    public void ShowAvatarList() {
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }

        var slots = DressupModel.Instance.GetAvailableSlots();
        // With no saved avatars, a message is shown instead of an empty panel.
        if (slots.Count > 0) {
            avatarSlotPanel.Show(slots);
        } else {
            CommonPopup.Instance.Show("Please save at least one avatar.");
        }
    }

    public void ShowDecoList() {
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }

        var items = RoomModel.Instance.GetItemByCategory(RoomModel.DECO);
        decoPanel.Show(items);

    }

    /// <summary>
    /// Switches the selection to drag mode and swaps the two button images so the active mode shows
    /// as enabled.
    /// </summary>
    public void MoveAvatar() {
        if (latestSelectObject != null) {
            latestSelectObject.ChangeMode(AvatarControlStatus.Drag);
            moveButton.image.ChangeSprite(SpriteModel.Instance.GetUISpriteByName("moveMask"));
            rotateButton.image.ChangeSprite(SpriteModel.Instance.GetUISpriteByName("rotateMask_disable"));
        }
    }

    public void RotateAvatar() {
        if (latestSelectObject != null) {
            latestSelectObject.ChangeMode(AvatarControlStatus.Rotate);
            moveButton.image.ChangeSprite(SpriteModel.Instance.GetUISpriteByName("moveMask_disable"));
            rotateButton.image.ChangeSprite(SpriteModel.Instance.GetUISpriteByName("rotateMask"));
        }
    }

    /// <summary>
    /// Scales uniformly in x and y and keeps z at 1, so a slider value of 1.5 gives (1.5, 1.5, 1).
    /// </summary>
    public void OnScaleChange() {
        float currentValue = scaleSlider.value;
        if (latestSelectObject != null) {
            latestSelectObject.GetComponent<RectTransform>().localScale = new Vector3(currentValue, currentValue, 1);
        }
        print(scaleSlider.value);
    }

    /// <summary>
    /// Returning the object to None re-enables its tap button, so it can be selected again.
    /// </summary>
    public void EndAvatarControl() {
        if (latestSelectObject != null) {
            latestSelectObject.ChangeMode(AvatarControlStatus.None);
        }
        latestSelectObject = null;
        OnAvatarControl(false);
    }
    #endregion

    /// <summary>
    /// The control panel and the button menu are always shown opposite each other.
    /// </summary>
    private void OnAvatarControl(bool state) {
        avatarControl.SetActive(state);
        buttonMenu.SetActive(!state);
    }

    public void OnDeleteAll() {
        // Confirming destroys every child of avatarContainer. The children disappear at the end of
        // the frame.
        var element = new ButtonElement("Delete", (param) => {
            avatarContainer.ClearContainer();
            CommonPopup.Instance.Close(null);
        }, null);
        CommonPopup.Instance.ShowWithCancel("Are you sure to delete all?", element, "Cancel");
    }

}
