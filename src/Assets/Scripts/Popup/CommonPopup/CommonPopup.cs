/*
 * A lazily created singleton that shows one CommonPopupComponent at a time, built from the
 * Share/CommonPopup prefab and parented under the singleton's own GameObject. Show calls made
 * while a popup is open are queued as PopupElements. Close closes the current popup and at once
 * opens the next queued one, so queued messages appear in the order they were requested. CloseAll
 * empties the queue and destroys every child popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonPopup : MonoBehaviour
{
	private Queue<PopupElement> popupQueue = new Queue<PopupElement>();

	private static CommonPopup instance;

	public static CommonPopup Instance {
		get {
			// The first access builds a GameObject named CommonPopup_Instance and attaches the
			// component to it; later accesses reuse that instance.
			if (instance == null) {
				GameObject gameObject = new GameObject ();
				gameObject.name = "CommonPopup_Instance";
				instance = gameObject.AddComponent<CommonPopup> ();
			}
			return instance;
		}
	}

	CommonPopupComponent currentPopup;

	CommonPopupComponent CreatePopup ()
	{
		var popupComponent = (Instantiate (Resources.Load ("Share/CommonPopup")) as GameObject).GetComponent<CommonPopupComponent> ();
		popupComponent.transform.SetParent (gameObject.transform);
		return popupComponent;
	}

	public void Show (string message, ButtonElement button)
	{
		Show (message, new List<ButtonElement>{ button });
	}

	public void Show (string message, List<ButtonElement> buttonInfos = null)
	{
		if (currentPopup != null) {
			var newPopupElement = new PopupElement (message, buttonInfos);
			popupQueue.Enqueue (newPopupElement);
			return;
		}

		var popupComponent = CreatePopup ();
		popupComponent.Open (message, buttonInfos);
		currentPopup = popupComponent;
	}

	public void ShowWithCancel (string message, ButtonElement button, string cancelLabel = "Cancel")
	{
		// The cancel button only calls Close, which also opens the next queued popup. It is listed
		// before the caller's button.
		var cancelButton = new ButtonElement (cancelLabel, param => {
			Close ();
		});

		var buttonList = new List<ButtonElement> {cancelButton,button};

		Show (message, buttonList);
	}




	public void Close (System.Action closeCallback = null)
	{
		if (currentPopup != null) {
			currentPopup.Close (closeCallback);
			// currentPopup is cleared before the queue is checked, so a dequeued popup becomes the
			// new current one.
			currentPopup = null;
		}
		Debug.LogFormat ("queue {0}", popupQueue.Count);
		if (popupQueue.Count > 0) {
			PopupElement popupElement = popupQueue.Dequeue ();

			currentPopup = CreatePopup ();
			currentPopup.Open (popupElement);
		}
	}

	public void CloseAll ()
	{
		popupQueue.Clear ();
		if (gameObject.transform.childCount != 0) {
			foreach (Transform childTransform in gameObject.transform) {
				Destroy (childTransform.gameObject);
			}
		}

	}
}
