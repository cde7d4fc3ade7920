/*
 * Generic message popup with up to three button slots. Open clears the popup, fills the middle
 * slot for one button or the left and right slots for two, and shows the message once the open
 * animation finishes. With no button list, a single "Close" button is used, and its null callback
 * makes the button close the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopupComponent : BasePopup
{
    /// <summary>
    /// Indexes into buttons, so the serialized list needs at least three entries.
    /// </summary>
    int LEFT = 0;
    int MIDDLE = 1;
    int RIGHT = 2;

    [SerializeField] Text dialogMessage;
    [SerializeField] List<PopupButton> buttons;
    [SerializeField] Button closeButton;

    void Start() {
        gameObject.transform.SetMinimumLocalScale();
        closeButton.AddOnlyOneClickListener(() => {
            CommonPopup.Instance.Close();
        });
    }

    /// <summary>
    /// Hides every slot and gives each one the default action of closing this popup, for buttons
    /// whose element has no callback.
    /// </summary>
    void Reset() {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].PopupCloseCallback = () => {
                CommonPopup.Instance.Close();
            };

            buttons[i].gameObject.SetActive(false);
        }

        dialogMessage.text = "";
    }

    public void Open(PopupElement element) {
        Open(element.Message, element.ButtonElements);
    }

    public void Open(string message, List<ButtonElement> buttonInfos = null) {
        Reset();
        if (buttonInfos == null)
        {
            buttonInfos = new List<ButtonElement>();
            buttonInfos.Add(new ButtonElement("Close", null));
        }

        // A list of zero or of three or more buttons leaves every slot hidden.
        if (buttonInfos.Count == 1)
        {
            buttons[MIDDLE].SetItem(buttonInfos[0]);
        }
        else if (buttonInfos.Count == 2)
        {
            buttons[LEFT].SetItem(buttonInfos[0]);
            buttons[RIGHT].SetItem(buttonInfos[1]);
        }

		// The message text is filled in only after the show animation completes.
		ShowWithAnimation(() => {
			dialogMessage.text = message;
		});
    }

    /// <summary>
    /// Active buttons are disabled first so they cannot be clicked again while the popup closes.
    /// </summary>
    public void Close(Action closeCallback = null) {
        CloseCallback = closeCallback;

        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].isActiveAndEnabled)
            {
                buttons[i].Disable();
            }
        }

        OnClose();
    }
}
