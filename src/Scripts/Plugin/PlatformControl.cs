using UnityEngine;

public class PlatformControl : MonoBehaviour
{
    [SerializeField] bool isPcOff;
    [SerializeField] bool isAndroidOff;

    void Start() {
        if (isAndroidOff)
        {
            gameObject.SetActive(!isAndroidOff);
        }
    }
}
