/*
 * Serves sprites from the UI atlas in Resources through one lazily made instance: the first read
 * of Instance creates a hidden GameObject that survives scene loads and loads the atlas before
 * returning it, so GetUISpriteByName can be called at once.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SpriteModel : MonoBehaviour
{
    private const string uiAtlasPath = "UI/UIAtlas";
    SpriteAtlas atlas;

    public Sprite GetUISpriteByName(string spriteName)
    {
        return atlas.GetSprite(spriteName);
    }

    #region Singleton setup
    private static readonly object lockObject = new object();
    private static SpriteModel instance;
    public static SpriteModel Instance
    {
        get
        {
            lock (lockObject)
            {
                if (instance == null)
                {
                    instance = new GameObject("SpriteModel").AddComponent<SpriteModel>();
                    instance.name = "SpriteModel";
                    DontDestroyOnLoad(instance);
                    instance.Setup();
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }
            return instance;
        }
    }
    void Setup()
    {
        atlas = Resources.Load<SpriteAtlas>(uiAtlasPath);
    }
    #endregion
}
