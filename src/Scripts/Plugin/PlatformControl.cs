/*
 * Deactivates its GameObject at start on the platforms it is switched off for.
 */
using UnityEngine;

public class PlatformControl : MonoBehaviour
{
    [SerializeField] bool isPcOff;
    [SerializeField] bool isAndroidOff;

    void Start() {
        // Android reads isAndroidOff. Every other platform, including iOS and the editor, reads
        // isPcOff.
        if (Application.platform == RuntimePlatform.Android ? isAndroidOff : isPcOff)
        {
            gameObject.SetActive(false);
        }
    }
}
