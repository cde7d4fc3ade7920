/*
 * Moves an object by following pointer drags, publishes the object being dragged in a static
 * field, and reports the drop through endDragAction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    /// <summary>
    /// Shared by every DragObject: it is set when a drag begins and cleared when it ends.
    /// </summary>
    public static GameObject DraggedInstance;


    private Vector3 _startPosition;
    private Vector3 _offsetToMouse;
    private float _zDistanceToCamera;

    public Action<GameObject> endDragAction;

    #region IBeginDragHandler Function
    public void OnBeginDrag(PointerEventData eventData) {
        DraggedInstance = gameObject;
        _startPosition = transform.position;
        _zDistanceToCamera = Mathf.Abs(_startPosition.z - Camera.main.transform.position.z);

        _offsetToMouse = _startPosition - Camera.main.ScreenToWorldPoint(
        new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f)
    );
    }
    #endregion

    #region IDragHandler Function
    public void OnDrag(PointerEventData eventData) {
        // Frames with more than one touch are ignored, so multi-finger gestures do not also move
        // the object.
        if (Input.touchCount > 1) {
            return;
        }

        Vector2 delta = eventData.delta;
        // The pointer's screen-pixel delta is applied directly as world units.
        gameObject.transform.Translate(new Vector3(delta.x, delta.y, 0), Space.World);
    }
    #endregion

    #region IEndDragHandler Function
    public void OnEndDrag(PointerEventData eventData) {
        DraggedInstance = null;
        _offsetToMouse = Vector3.zero;
        // Fires after DraggedInstance is cleared.
        if (endDragAction != null) {
            endDragAction(gameObject);
        }
    }
    #endregion
}
