/*
 * Button for one room item that shows a copy of the sprite, sized to at most 300 units high, and
 * hands that copy to the click action once.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RoomButton : MonoBehaviour {
  private Image icon;
  private const float spaceBetweenDressItemInPanel = 40f;

  private Sprite trimmedAlphaSprite;
  private Action<Sprite> clickAction;

  private void Awake() {
    icon = GetComponent<Image>();

    // The action is cleared after its first call, so repeated clicks do nothing until SetContent
    // sets a new one.
    GetComponent<Button>().AddOnlyOneClickListener(() => {
      if (clickAction != null) {
        clickAction(trimmedAlphaSprite);
        clickAction = null;
      }

    });
  }

  public void SetContent(Sprite spriteIcon, Action<Sprite> action) {
    clickAction = action;

    // Sprite.Create takes a normalized pivot, so the pixel pivot is divided by the rect size;
    // (50,100) in a 100x200 rect gives (0.5,0.5).
    Sprite trimmedSprite = Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size);
    trimmedAlphaSprite = trimmedSprite;

    icon.sprite = trimmedSprite;
    icon.name = spriteIcon.name.Replace("_trim", "").Replace("(Clone)", "").Trim();
    icon.SetNativeSize();

    Vector2 currentIconSize = trimmedSprite.CleanedSprite().textureRect.size;
    int targetSize = 300;
    // Taller items are scaled to a height of 300 keeping their aspect, so 200x600 becomes 100x300.
    // The icon width then gets 40 extra, giving 140x300.
    if (currentIconSize.y > targetSize) {

      float targetY = targetSize;
      float targetX = currentIconSize.x / currentIconSize.y * targetY;

      currentIconSize = new Vector2(targetX, targetY);

      icon.GetComponent<RectTransform>().sizeDelta = currentIconSize;
    }

    GetComponent<RectTransform>().sizeDelta = currentIconSize;
    icon.preserveAspect = true;
    icon.GetComponent<RectTransform>().sizeDelta = new Vector2(currentIconSize.x + spaceBetweenDressItemInPanel, targetSize);
  }
}
