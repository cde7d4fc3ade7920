/*
 * One popup button. It runs the callback of its ButtonElement, passing Param when one is set, or
 * falls back to PopupCloseCallback when the element or its callback is missing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupButton : MonoBehaviour
{
    ButtonElement _item;
    public Action PopupCloseCallback;

    /// <summary>
    /// Makes the button visible and copies the label into the first child Text.
    /// </summary>
    public void SetItem(ButtonElement item) {
        _item = item;
        gameObject.SetActive(true);
        this.GetComponentInChildren<Text>().text = item.Label;
    }

    public void OnClick() {
        // When the element has its own callback, clicking does not close the popup by itself.
        if (_item != null && _item.Callback != null)
        {
            if (_item.Param != null)
            {
                _item.Callback(_item.Param);
            }
            else 
            {
                _item.Callback();
            }
        }
        else 
        {
            if (PopupCloseCallback != null)
            {
                PopupCloseCallback();
            }
        }
    }

    /// <summary>
    /// Turns off only the Button component, so the button stays visible but stops taking clicks.
    /// </summary>
    public void Disable() {
        GetComponent<Button>().enabled = false;
    }
}
