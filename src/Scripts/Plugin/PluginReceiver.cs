/*
 * Screenshot share flow: BeforeAction runs, half a second passes, then AfterAction runs through
 * ShareScreenShotComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PluginReceiver : MonoBehaviour
{
    public Action AfterAction;
    public Action BeforeAction;

    void Start() {
        gameObject.name = "PluginListenerObject";
    }

    public void Share()
    {
        if (BeforeAction != null) {
            BeforeAction();
        }

        // Started by method name, so renaming the coroutine would break this call.
        StartCoroutine("WaitToTakeScreenShot");
    }

    IEnumerator WaitToTakeScreenShot()
    {
        yield return new WaitForSeconds(0.5f);
        // In the editor, completion is reported after the wait. Elsewhere, AfterAction runs only
        // when something calls ShareScreenShotComplete.
        if (Application.isEditor) {
            ShareScreenShotComplete("finished");
        }
    }


    public void ShareScreenShotComplete(string state)
    {
        if (AfterAction != null) {
            AfterAction();
        }
    }
}
