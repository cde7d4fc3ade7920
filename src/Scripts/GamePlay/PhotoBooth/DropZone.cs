/*
 * Logs the name of whatever pointer drag is dropped on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropZone : MonoBehaviour, IDropHandler {

    #region Implement IDropHandler
    public void OnDrop(PointerEventData eventData) {
        Debug.Log(eventData.pointerDrag.name + " was dropped on " + gameObject.name);
    }
    #endregion

}
