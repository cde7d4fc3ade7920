/*
 * Switches a placed object between three interaction modes by enabling one set of components.
 * Start adds the drag, rotate and button components at runtime. ChangeMode then leaves only drag,
 * only rotate, or only the tap button enabled, and a tap passes this control to buttonAction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum AvatarControlStatus {
    None, Drag, Rotate
}

public class AvatarControl : MonoBehaviour {

    #region Property
    private DragObject dragObject;
    private TouchRotateObject touchRotateObject;
    private Button button;
    #endregion

    /// <summary>
    /// Receives the tapped control, so one handler can serve many placed objects.
    /// </summary>
    public Action<AvatarControl> buttonAction;

    #region Unity Function
    void Start() {
        dragObject = gameObject.AddComponent<DragObject>();
        touchRotateObject = gameObject.AddComponent<TouchRotateObject>();
        button = gameObject.AddComponent<Button>();
        button.transition = Selectable.Transition.None;//To disable color change in button component
        button.AddOnlyOneClickListener(()=> {
            if (buttonAction != null) {
                buttonAction(this);
            }
        });
        ChangeMode(AvatarControlStatus.None);
    }
    #endregion

    /// <summary>
    /// Needs Start to have run, because the three fields are null until then. Disabled components
    /// stop receiving EventSystem pointer events, which is how the modes exclude each other.
    /// </summary>
    public void ChangeMode(AvatarControlStatus status) {
        if (status == AvatarControlStatus.Rotate) {
            touchRotateObject.enabled = true;
            dragObject.enabled = false;
            button.enabled = false;
        } else if (status == AvatarControlStatus.Drag) {
            touchRotateObject.enabled = false;
            dragObject.enabled = true;
            button.enabled = false;
        } else {
            touchRotateObject.enabled = false;
            dragObject.enabled = false;
            button.enabled = true;
        }
    }
}
