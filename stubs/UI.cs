// Stand-in for Unity's UI, event-system, scene, sprite-atlas and assertion modules: the
// components and members the scripts call, holding the state the player shows and drives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (var call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain property: setting it neither clamps the value to a range nor raises
        /// onValueChanged, as Unity's Slider does.
        /// </summary>
        public float value { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool inertia { get; set; } = true;
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    public class HorizontalOrVerticalLayoutGroup : Behaviour
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        /// <summary>
        /// Empty here, so nothing is measured or laid out, unlike Unity's layout groups.
        /// </summary>
        public void CalculateLayoutInputHorizontal() { }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public void CalculateLayoutInputVertical() { }
    }

    public class ContentSizeFitter : Behaviour
    {
        public void SetLayoutVertical() { }
        public void SetLayoutHorizontal() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class AsyncOperation { }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Only records the name for EngineHost; the returned operation has no progress or
            // completion state, unlike Unity's.
            EngineHost.pendingScene = sceneName;
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> sprites;

        internal SpriteAtlas(IEnumerable<Sprite> sprites) { this.sprites = sprites.ToList(); }

        public int spriteCount { get { return sprites.Count; } }

        public int GetSprites(Sprite[] result)
        {
            for (var i = 0; i < result.Length && i < sprites.Count; i++)
            {
                result[i] = Clone(sprites[i]);
            }
            return Math.Min(result.Length, sprites.Count);
        }

        public Sprite GetSprite(string name)
        {
            var s = sprites.FirstOrDefault(x => x.name == name);
            return s == null ? null : Clone(s);
        }

        static Sprite Clone(Sprite s)
        {
            return Resources.Named(Sprite.Create(s.texture, s.textureRect, s.pivot / s.rect.size), s.name + "(Clone)");
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
