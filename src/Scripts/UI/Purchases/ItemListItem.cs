/*
 * Fills one cell of an item list: it names the object after the sprite, fits the icon into a
 * 130-unit square, and swaps the cell background for room items.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class ItemListItem : MonoBehaviour {
  [SerializeField]
	private Image icon;
  [SerializeField]
	private Image background;

	public void SetIcon(Sprite x) {
		name = x.name;

		icon.ResizedSquare(x, 130f);
		icon.rectTransform.localPosition = new Vector3(0f, 0f, 1f);

		// Room items (backgrounds and decorations) get a distinct background
		if (x.name.StartsWith("obj") || x.name.StartsWith("bg")) {
			background.sprite = SpriteModel.Instance.GetUISpriteByName("tab05");
		}
	}
}
