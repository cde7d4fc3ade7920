/*
 * Base class for animated popups. A subclass calls ShowWithAnimation to play the show clip.
 * OnClose plays the close clip, waits for it to finish, then invokes CloseCallback and destroys
 * the popup's GameObject. InitForSlideType switches both clips to the slide pair and moves the
 * popup below its parent, so it should run before the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BasePopup : MonoBehaviour
{
	[SerializeField]
	protected Animation panelAnimation;

	protected string closeAnimationName = "ScaleIn";

	protected string showAnimationName = "ScaleOut";

	public System.Action CloseCallback;

	[SerializeField]
	protected ScrollRect scrollRect;

	protected bool isLockForClosing;

	protected Vector3 initPositionForSlideAnimation {
		get {
			return new Vector3 (0, -2000, 1);
		}
	}

	public static T Create<T> (string resourcePath)
	{
		var newPopup = (Instantiate (Resources.Load (resourcePath)) as GameObject).GetComponent<T> ();

		return newPopup;
	}

	public void OnClose ()
	{
		// The lock makes any later close request a no-op, so the callback and the Destroy run once
		// per popup.
		if (isLockForClosing) {
			return;
		}

		isLockForClosing = true;
		AnimationTransition (closeAnimationName);

		System.Action removeThis = () => {
			if (this.CloseCallback != null) {
				this.CloseCallback ();
			}
			Destroy (gameObject);
		};
		StartCoroutine (panelAnimation.WaitForAnimationToFinish (removeThis));
	}

	protected void AnimationTransition (string animationName)
	{
		if (panelAnimation.isPlaying) {
			panelAnimation.Stop ();
		}
		panelAnimation.Play (animationName);
	}

	protected void ShowWithAnimation (System.Action afterAnimationAction = null)
	{
		AnimationTransition (showAnimationName);

		StartCoroutine (panelAnimation.WaitForAnimationToFinish (() => {
			if(afterAnimationAction!=null)
			{
				afterAnimationAction();
			}
		}));
	}

	public static void JustShow (string prefabPath)
	{
		var popupObject = Instantiate(Resources.Load(prefabPath)) as GameObject;
		popupObject.GetComponent<BasePopup>().ShowWithAnimation(null);

	}

	protected void InitForSlideType ()
	{
		closeAnimationName = "SlideDown";
		showAnimationName = "SlideUp";
		// Places the popup 2000 units below its parent's origin, the same offset as
		// initPositionForSlideAnimation but with z 0.
		gameObject.transform.localPosition = new Vector3 (0, -2000, 0);

	}


}
