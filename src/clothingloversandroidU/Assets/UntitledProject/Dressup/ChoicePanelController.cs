/*
 * Drives a sliding panel where the player browses and toggles dress items. CreateSubMenu builds
 * one button for each category of a menu and selects the first. OnSelectCategory then fills the
 * item row through Create and CreateChild, and OnSelectDress reports each pick through
 * selectedCallback. currentCategory, currentSelectedButton and currentPairEquipedMode carry state
 * between these steps. For paired categories, OnPairEquipMode highlights the side buttons and also
 * writes the chosen mode back to DressupModel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class ChoicePanelController : BasePanel
{
    /// <summary>
    /// Side buttons indexed to match pair mode values: OnPairEquipMode highlights the button whose
    /// index equals the mode it receives.
    /// </summary>
    [SerializeField] protected List<Button> LRButtons;
    [SerializeField] protected GameObject sideButtonsMenu;
    [SerializeField] protected GameObject subMenu;
    [SerializeField] SpriteAtlas uiAtlas;
    [SerializeField] Text categoryLabel;

    /// <summary>
    /// Button of the equipped item in the shown row, or null after the player taps that item again
    /// to take it off; set by CreateChild and OnSelectDress.
    /// </summary>
    protected ChoiceButton currentSelectedButton;
    Color selectedColor;
    Color idleColor;
    int currentPairEquipedMode = (int)PairMode.Both;
    string currentCategory = "";
    int countDownForAutoPopup = 0;
    List<int> showReviewPopupAt = new List<int>() { 10, 18, 25 };

    /// <summary>
    /// Read from the item row's layout in Start and handed to every ChoiceButton, so Start must run
    /// before any row is built.
    /// </summary>
    float spaceBetweenDressItemInPanel;
    public System.Action<string, string, int> selectedCallback;
    List<Button> currentSubMenuButtons = new List<Button>();

    void Start()
    {
        spaceBetweenDressItemInPanel = container.GetComponent<HorizontalLayoutGroup>().spacing;
        ColorUtility.TryParseHtmlString("#FFA9B7", out selectedColor);
        ColorUtility.TryParseHtmlString("#FCEED3", out idleColor);
        // Parks the panel at its slide start position and hides it until CreateSubMenu activates
        // and shows it.
        panelAnimation.gameObject.transform.localPosition = initPositionForSlideAnimation;
        gameObject.SetActive(false);
    }

    public void OnClosePanel()
    {
        ClosePanel();
    }

    void OnSelectCategory(string category)
    {
        foreach (Button button in currentSubMenuButtons)
        {
            if (button.name == category)
            {
                button.image.color = selectedColor;
            }
            else
            {
                button.image.color = idleColor;
            }
        }
        var sprites = DressupModel.Instance.GetItemsByCategory(category);
        // currentCategory must be set before Create, because Create may call OnPairEquipMode,
        // which stores the side mode under currentCategory.
        currentCategory = category;
        Create(category, sprites, DressupModel.Instance.GetCurrentEquippedItems(category));
    }
    public void CreateSubMenu(string menu)
    {
        // Nothing is built, and no ad countdown happens, when the play requirement isn't met.
        if (!Util.DidMeetRequirementToPlay()) {
            return;
        }
        AdmobsHelper.Instance.CountDownForFullScreenAds();
        gameObject.SetActive(true);
        categoryLabel.text = DressCategory.Category.getCategoryName(menu);
        subMenu.ClearContainer();
        currentSubMenuButtons.Clear();
        var categories = DressCategory.Category.getCategoriesByMenu(menu);
        foreach (var category in categories)
        {
            var button = GameObject.Instantiate(Resources.Load("Prefabs/MenuButton") as GameObject, Vector3.zero, Quaternion.identity).GetComponent<Button>();
            var spriteName = $"icon_{category}";
            button.image.sprite = uiAtlas.GetSprite(spriteName);
            // Each loop pass has its own category variable, so every button's listener selects the
            // category it was built for.
            button.onClick.AddListener(() =>
            {
                OnSelectCategory(category);
            });
            button.transform.SetParent(subMenu.transform, false);
            // OnSelectCategory finds the button to highlight by this name, so the name must equal
            // the category string.
            button.name = category;
            currentSubMenuButtons.Add(button);
        }
        // Opens the menu on its first category, so the menu must yield at least one category or
        // this indexing fails.
        OnSelectCategory(categories[0]);
        ShowPanel();
    }
    
    public void Create(string category, List<Sprite> spriteList, string equippedSpriteName)
    {
        container.ClearContainer();
        foreach (var sprite in spriteList)
        {
            // At most one item matches by sprite name; when nothing is equipped the name is null
            // or empty and no button starts selected.
            var didEquiped = equippedSpriteName == sprite.name;
            var ob = CreateChild(category, sprite, didEquiped);
            ob.name = sprite.name;
            ob.transform.SetParent(container.transform, false);
        }
        if (DressupModel.Instance.PairedCategories.Contains(category))
        {
            sideButtonsMenu.SetActive(true);
            // Re-applies the mode stored for this category, which recolours the side buttons and
            // writes the same mode back to the model.
            OnPairEquipMode(DressupModel.Instance.GetCurrentPairMode(category));
        }
        else
        {
            sideButtonsMenu.SetActive(false);
        }
        scrollRect.ScrollToLeft();
    }

    protected GameObject CreateChild(string category, Sprite spriteIcon, bool didEquiped)
    {
        GameObject child = GameObject.Instantiate(Resources.Load("Dressup/ChoiceButton") as GameObject, Vector3.zero, Quaternion.identity);
        var choiceButton = child.GetComponent<ChoiceButton>();
        choiceButton.SetData(spriteIcon, category, didEquiped, spaceBetweenDressItemInPanel);
        if (didEquiped)
        {
            currentSelectedButton = choiceButton;
        }
        choiceButton.SetAction(OnSelectDress);
        return child;
    }

    void OnSelectDress(ChoiceButton selectedButton)
    {
        if (!Util.DidMeetRequirementToPlay())
        {
            return;
        }
        // The counter is checked before it is incremented, so with the list 10, 18, 25 the review
        // prompt appears on the 11th, 19th and 26th accepted selection; taps rejected by the
        // requirement check don't count.
        if (showReviewPopupAt.Contains(countDownForAutoPopup))
        {
            Util.PromptReview();
        }
        countDownForAutoPopup++;
        if (currentSelectedButton != null)
        {
            currentSelectedButton.Selected(false);
        }
        var nameToSend = selectedButton.SpriteName;
        // Tapping a different item selects it; tapping the selected one again deselects it and
        // sends an empty name so the receiver can take the item off.
        if (currentSelectedButton != selectedButton)
        {
            selectedButton.Selected(true);
            currentSelectedButton = selectedButton;
        }
        else
        {
            nameToSend = "";
            currentSelectedButton = null;
        }
        // -1 marks a category without sides; paired categories send the current side mode.
        var pairMode = DressupModel.Instance.PairedCategories.Contains(selectedButton.CategoryName) ? currentPairEquipedMode : -1;

        selectedCallback?.Invoke(selectedButton.CategoryName, nameToSend, pairMode);
        AdmobsHelper.Instance.CountDownForFullScreenAds();
    }

    public void OnPairEquipMode(int side)
    {
        currentPairEquipedMode = side;
        for (var i = 0; i < LRButtons.Count; ++i)
        {
            if (i == side)
            {
                LRButtons[i].image.color = selectedColor;
            }
            else
            {
                LRButtons[i].image.color = idleColor;
            }
        }
        // Keeps the model's stored mode in step with the buttons, so reopening this category
        // restores the same side.
        DressupModel.Instance.UpdateCurrentPairMode(currentCategory, currentPairEquipedMode);
    }
}
