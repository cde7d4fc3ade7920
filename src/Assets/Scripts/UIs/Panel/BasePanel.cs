/*
 * Base class for sliding panels. It shows or hides the panel by playing the named Animation clips,
 * and it can run a callback when a clip finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class BasePanel : MonoBehaviour
{
    [SerializeField] protected Animation panelAnimation;
    [SerializeField] protected GameObject container;
    [SerializeField] protected ScrollRect scrollRect;
    protected string closeAnimationName = "SlideDown";
    protected string showAnimationName = "SlideUp";

    /// <summary>
    /// A point 2000 units below the origin, used as the starting place for the slide-in.
    /// </summary>
    protected Vector3 initPositionForSlideAnimation {
        get
        {
            return new Vector3(0, -2000f, 1f);
        }
    }

    protected void AnimationTransition(string animationName, Action completeCallback = null)
    {
        // A request made while any clip is playing is dropped along with its callback, so a close
        // during the show animation leaves the panel active.
        if (panelAnimation.isPlaying) return;
        panelAnimation.Play(animationName);

        if (completeCallback != null) {
            StartCoroutine(panelAnimation.WaitForAnimationToFinish(() => {
                if (completeCallback != null) {
                    completeCallback();
                }
            }));
        }
    }

    protected void ShowPanel(Action action = null) {
        // Activated first so the show clip can play on the object.
        gameObject.SetActive(true);
        AnimationTransition(showAnimationName, action);
    }

    protected void ClosePanel(Action action = null) {
        // The panel is deactivated only after the close clip ends, and after the caller's action
        // has run.
        AnimationTransition(closeAnimationName, () => {
            if (action != null) {
                action();
            }

            gameObject.SetActive(false);
        });
    }

    public void Close() {
        ClosePanel();
    }
}
