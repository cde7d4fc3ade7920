/*
 * List cell for one gacha prize: it shows the prize sprite and a check overlay when the prize is
 * owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaListItem : MonoBehaviour
{
    [SerializeField] Image icon;
    [SerializeField] Image checkMask;

    /// <summary>
    /// The GameObject is renamed after the sprite. The icon is fitted to a 130-unit square and
    /// placed at z = 1.
    /// </summary>
    public void SetIcon(Sprite x, bool isChecked) {
        checkMask.gameObject.SetActive(isChecked);
        name = x.name;
        icon.ResizedSquare(x, 130);
        icon.rectTransform.localPosition = new Vector3(0, 0, 1);
    }
}
