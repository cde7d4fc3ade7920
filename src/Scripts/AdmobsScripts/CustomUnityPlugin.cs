/*
 * Screenshot-sharing entry point.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CustomUnityPlugin : MonoBehaviour
{
    /// <summary>
    /// The body is empty, so calling it has no effect.
    /// </summary>
    public static void ShareScreenShot(string urlString) {
    }
}
