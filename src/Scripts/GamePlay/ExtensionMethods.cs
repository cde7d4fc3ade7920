/*
 * Extension helpers used by the scene scripts for transform tweaks, prefab instantiation under a
 * parent, UI list building and scrolling, and sizing sprites on Image components. CreateScrollList
 * combines ClearContainer and AddToParent. The sizing helpers call CleanedSprite, which renames
 * the sprite it is given. Every method works on the objects passed in and keeps no state of its
 * own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

public static class ExtensionMethods {
    public static Vector2 local2DPosition(this Transform trans) {
        Vector3 p = trans.localPosition;
        return new Vector2(p.x, p.y);
    }

    public static void SetY(this RectTransform trans, float y) {
        Vector3 p = trans.localPosition;
        trans.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetRotationY(this Transform t, float y) {
        var e = t.localEulerAngles;
        t.localEulerAngles = new Vector3(e.x, y, e.z);
    }

    public static void SetRotationX(this Transform t, float x) {
        var e = t.localEulerAngles;
        t.localEulerAngles = new Vector3(x, e.y, e.z);
    }

    public static void SetRotationZ(this Transform t, float z) {
        var e = t.localEulerAngles;
        t.localEulerAngles = new Vector3(e.x, e.y, z);
    }

    /// <summary>
    /// Renames the sprite in place and returns the same instance, so "Icon(Clone)" becomes "Icon",
    /// dropping the suffix Unity appends to cloned objects.
    /// </summary>
    public static Sprite CleanedSprite(this Sprite original) {
        original.name = original.name.Replace("(Clone)", "").Trim();
        return original;
    }

    /// <summary>
    /// Must be started with StartCoroutine. The do-while waits at least one frame before it tests
    /// isPlaying, then calls callback once the animation has stopped.
    /// </summary>
    public static IEnumerator WaitForAnimationToFinish(this Animation animation, System.Action callback) {
        do {
            yield return null;
        } while (animation.isPlaying);

        callback();
    }

    public static void SetMinimumLocalScale(this Transform t) {
        t.localScale = new Vector3(0.01f, 0.01f, 1f);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children still exist and are still
    /// counted until then.
    /// </summary>
    public static void ClearContainer(this GameObject item) {
        if (item.transform.childCount == 0) {
            return;
        }
        foreach (Transform child in item.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// GetComponent searches only the instantiated root, so the prefab root must carry T.
    /// </summary>
    public static T AddToParent<T>(this GameObject parent, string resourcePath) {
        return parent.AddToParent(resourcePath).GetComponent<T>();
    }

    /// <summary>
    /// The clone is created at the world origin with identity rotation and parented with
    /// worldPositionStays false, so it ends at local position zero with identity local rotation. A
    /// path that is not found under Resources gives null, and Instantiate then fails.
    /// </summary>
    public static GameObject AddToParent(this GameObject parent, string resourcePath) {
        var newItem = Object.Instantiate(Resources.Load(resourcePath) as GameObject, Vector3.zero, Quaternion.identity);
        newItem.transform.SetParent(parent.transform, false);
        return newItem;
    }

    public static Sprite[] GetSprites(this SpriteAtlas s) {
        var sprites = new Sprite[s.spriteCount];
        s.GetSprites(sprites);
        return sprites;
    }

    /// <summary>
    /// A null sprite deactivates the whole GameObject. Any other sprite reactivates it and sizes it
    /// to the sprite's native pixel size.
    /// </summary>
    public static void ChangeSprite(this Image i, Sprite newSprite) {
        bool newState = newSprite != null;
        i.gameObject.SetActive(newState);
        i.enabled = newState;
        i.sprite = newSprite;
        i.SetNativeSize();
    }

    public static void AddOrUpdate<T>(this Dictionary<string, T> d, string key, T value) {
        if (d.ContainsKey(key)) {
            d[key] = value;
        } else {
            d.Add(key, value);
        }
    }

    /// <summary>
    /// Forces the layout group and size fitter to recompute first, so children added this frame are
    /// measured. The content must have a VerticalLayoutGroup and a ContentSizeFitter; 1 is the top
    /// and 0 the bottom.
    /// </summary>
    public static void ScrollToTop(this ScrollRect scrollRect, bool isTop = true) {
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = isTop ? 1 : 0;
    }

    /// <summary>
    /// Horizontal counterpart: it needs a HorizontalLayoutGroup, and 0 is the left edge.
    /// </summary>
    public static void ScrollToLeft(this ScrollRect scrollRect, bool isLeft = true) {
        scrollRect.content.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.horizontalNormalizedPosition = isLeft ? 0 : 1;
    }

    /// <summary>
    /// RemoveAllListeners drops only listeners added from script, so handlers wired in the
    /// Inspector still run beside action.
    /// </summary>
    public static void AddOnlyOneClickListener(this Button b, UnityAction action) {
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(action);
    }

    public static void ExtendSizeDeltaY(this RectTransform r, float extra) {
        r.sizeDelta = new Vector2(r.sizeDelta.x, r.sizeDelta.y + extra);
    }

    /// <summary>
    /// Clears the container, then adds one prefab per list item and passes each item with that
    /// prefab's U component to action. Old children linger until the frame ends.
    /// </summary>
    public static void CreateScrollList<T, U>(this GameObject scrollContainer, List<T> list, string prefabPath, System.Action<T, U> action = null) {
        scrollContainer.ClearContainer();
        foreach (T item in list) {
            var listItem = scrollContainer.AddToParent<U>(prefabPath);
            if (action != null) {
                action(item, listItem);
            }
        }
    }

    public static void AddUnique<T>(this List<T> list, T item) {
        if (!list.Contains(item)) {
            list.Add(item);
        }
    }

    public static bool IsKeyExistValueNotNullEmpty(this Dictionary<string, string> d, string key) {
        if (d.ContainsKey(key) && !string.IsNullOrEmpty(d[key])) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sprite.pivot is in pixels, so dividing it by rect.size gives the normalized pivot that
    /// Sprite.Create expects: pivot (32, 64) on a 64x128 rect gives (0.5, 0.5).
    /// </summary>
    public static Sprite TrimAlpha(this Sprite spriteIcon) {

        var outputSprite = Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size);
        outputSprite.name = spriteIcon.name;
        return outputSprite;
    }

    public static void SetSpriteWithMaxHeight(this Image icon, Sprite spriteIcon, float maxHeight, bool isNeedTrimAlpha = false) {
        var outputSprite = isNeedTrimAlpha ? Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size) : spriteIcon;
        icon.ResizedSprite(outputSprite, 0, maxHeight);
    }

    public static void SetSpriteWithMaxWidth(this Image icon, Sprite spriteIcon, float maxWidth, bool isNeedTrimAlpha = false) {
        var outputSprite = isNeedTrimAlpha ? Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size) : spriteIcon;
        icon.ResizedSprite(outputSprite, maxWidth, 0);
    }

    /// <summary>
    /// Sets native size, then overrides sizeDelta with the texture rect size scaled down to fit.
    /// maxHeight wins when both limits are positive, and smaller sprites are never enlarged. For
    /// example, 200x400 with maxHeight 100 gives 50x100.
    /// </summary>
    public static void ResizedSprite(this Image icon, Sprite x, float maxWidth = 0, float maxHeight = 0) {
        icon.sprite = x;
        icon.preserveAspect = true;
        icon.SetNativeSize();
        Vector2 newRect = x.CleanedSprite().textureRect.size;

        if (maxHeight > 0) {
            if (newRect.y > maxHeight) {
                float newX = (newRect.x / newRect.y) * maxHeight;
                newRect = new Vector2(newX, maxHeight);
            }
        } else if (maxWidth > 0) {
            if (newRect.x > maxWidth) {
                float newY = (newRect.y / newRect.x) * maxWidth;
                newRect = new Vector2(maxWidth, newY);
            }
        }
        icon.GetComponent<RectTransform>().sizeDelta = newRect;
    }

    /// <summary>
    /// Shrinks the longer side to max and keeps the aspect ratio: 300x150 with max 100 gives
    /// 100x50.
    /// </summary>
    public static void ResizedSquare(this Image icon, Sprite spriteIcon, float max, bool isNeedTrimAlpha = false) {
        var outputSprite = isNeedTrimAlpha ? Sprite.Create(spriteIcon.texture, spriteIcon.textureRect, spriteIcon.pivot / spriteIcon.rect.size) : spriteIcon;
        icon.sprite = outputSprite;
        icon.preserveAspect = true;
        icon.SetNativeSize();
        Vector2 newRect = outputSprite.CleanedSprite().textureRect.size;

        if (newRect.y > newRect.x) {
            if (newRect.y > max) {
                float newX = (newRect.x / newRect.y) * max;
                newRect = new Vector2(newX, max);
            }

        } else if (newRect.x > newRect.y) {
            if (newRect.x > max) {
                float newY = (newRect.y / newRect.x) * max;
                newRect = new Vector2(max, newY);
            }
        }
        icon.GetComponent<RectTransform>().sizeDelta = newRect;
    }
}
