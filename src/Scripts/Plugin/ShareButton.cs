/*
 * Routes its Button's click to a PluginReceiver it creates, which runs the share flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShareButton : MonoBehaviour
{
	PluginReceiver receiver;

    /// <summary>
    /// Creates a separate receiver object, replaces all click listeners with Share, and hides the
    /// button until something activates it.
    /// </summary>
    void Awake() {
        // receiver
        receiver = new GameObject().AddComponent<PluginReceiver>();
        
        var button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(Share);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs Awake to have run so the receiver exists. The actions run before and after the
    /// screenshot delay.
    /// </summary>
    public void Setup(Action BeforeUseCamera, Action AfterUseCamera) {
        receiver.BeforeAction = BeforeUseCamera;
        receiver.AfterAction = AfterUseCamera;
    }

	public void Share ()
	{
        receiver.Share();
	}
}
