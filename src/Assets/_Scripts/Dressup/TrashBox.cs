/*
 * Accepts an object dragged onto it and, once the player confirms in a popup, destroys that
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TrashBox : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
   
        Debug.Log(eventData.pointerDrag.name + " was dropped on " + gameObject.name);
        // The dragged object is captured here so the confirm action can destroy it later.
        GameObject destroyObject = eventData.pointerDrag.gameObject;
        ButtonElement okBt = new ButtonElement("Delete",delegate (object param) {
            Destroy(destroyObject);
            CommonPopup.Instance.Close(null);
        }, null);
        CommonPopup.Instance.ShowWithCancel("Do you want to delete?", okBt, "Cancel");
    }
}
