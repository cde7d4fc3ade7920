/*
 * Plain data types describing a popup's message and buttons, for CommonPopupComponent and
 * PopupButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonElement
{
    /// <summary>
    /// The parameter is optional, so PopupButton can call the callback with or without Param.
    /// </summary>
    public delegate void CallBackFunctionDelegate(object param = null);
    public CallBackFunctionDelegate Callback { get; private set; }
    public string Label { get; private set; }
    /// <summary>
    /// Unlike Label and Callback, this can be changed after construction.
    /// </summary>
    public object Param { get; set; }

    public ButtonElement(string buttonLabel, CallBackFunctionDelegate callbackFunction, object param = null) {
        Callback = callbackFunction;
        Label = buttonLabel;
        Param = param;
    }
}

public class PopupElement
{
    public string Message;
    public List<ButtonElement> ButtonElements;

    public PopupElement(string message, List<ButtonElement> buttonElements) {
        Message = message;
        ButtonElements = buttonElements;
    }
}
