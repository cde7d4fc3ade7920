using UnityEngine;
using UnityEngine.EventSystems;

public class TouchRotateObject : MonoBehaviour, IDragHandler {

    #region IDragHandler Function
    // Turns the object about z by the angle the pointer sweeps round its centre
    public void OnDrag(PointerEventData eventData) {
        if (!enabled) {
            return;
        }

        Vector2 center = transform.position;
        Vector2 previous = eventData.position - eventData.delta - center;
        Vector2 current = eventData.position - center;

        float previousAngle = Mathf.Atan2(previous.y, previous.x) * Mathf.Rad2Deg;
        float currentAngle = Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg;
        float angle = currentAngle - previousAngle;
        // the shortest way round when the pointer crosses the negative x axis
        if (angle > 180f) {
            angle -= 360f;
        } else if (angle < -180f) {
            angle += 360f;
        }

        transform.SetRotationZ(transform.localEulerAngles.z + angle);
    }
    #endregion
}
