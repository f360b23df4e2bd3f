/*
 * Builds a vertical column of toggle entries inside categoriesPanel, one entry per element of
 * categories, each time the component is enabled. Each entry is a new GameObject with an Image and
 * a Toggle. Its child Text shows the category name. The entries share the panel's height equally
 * from the top down. Explicit navigation chains the entries up and down, points each one left to
 * optionsButton, and points optionsButton right to the first entry. Option is a serializable pair
 * of a name and a list of value strings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Option {
    public string optionName = "OptionName";
    public string[] optionValues = {"Option Value 1", "Option Value 2"};
}

[Serializable]
[RequireComponent(typeof(RectTransform))]
public class OptionsMenuManagerTest : MonoBehaviour {
    /// <summary>
    /// Each element's categoryName names both the created GameObject and its label; an empty array
    /// creates nothing.
    /// </summary>
    public OptionCategory[] categories;

    [Header("PreRequisites")]
    public RectTransform categoriesPanel;
    public Toggle optionsButton;

    public RectTransform optionsPanel;
    public Font menuFont;

    /// <summary>
    /// Bottom-left anchor of the previously placed entry; only its y is read, as the next entry's
    /// top edge.
    /// </summary>
    Vector2 lastMax;

    void OnEnable() {
        // The options panel is switched on while the entries are built and switched off again at
        // the end, so it is hidden after every enable.
        optionsPanel.gameObject.SetActive(true);

        // Reset so the first entry's top edge is the top of the panel.
        lastMax = new Vector2(1f, 1f);
        Toggle lastToggle = null;
        for (int j = 0; j < categories.Length; j++) {
            //Create new category gameobject and set toggle properties
            Type[] newCategoryTypes = { typeof(RectTransform), typeof(Image), typeof(Toggle) };
            Type[] newCategoryTextTypes = { typeof(Text) };

            GameObject newCategory = new GameObject(categories[j].categoryName, newCategoryTypes);
            RectTransform newCategoryRect = newCategory.GetComponent<RectTransform>();
            Toggle newCategoryToggle = newCategory.GetComponent<Toggle>();
            // ColorBlock is a struct, so the copy is edited and assigned back; writing to the
            // property's copy alone would not change the toggle.
            ColorBlock tempBlock = newCategoryToggle.colors;
            tempBlock.normalColor = Color.clear;
            newCategoryToggle.colors = tempBlock;
            newCategoryToggle.isOn = true;
            // Navigation is also a struct; Explicit mode makes the UI follow only the links set
            // here.
            Navigation tempNav = newCategoryToggle.navigation;
            tempNav.mode = Navigation.Mode.Explicit;
            tempNav.selectOnLeft = optionsButton;
            // Links the previous entry down to this one and this one up to it; the first entry has
            // no up link.
            if (lastToggle != null) {
                tempNav.selectOnUp = lastToggle;
                Navigation lastNav = lastToggle.navigation;
                lastNav.selectOnDown = newCategoryToggle;
                lastToggle.navigation = lastNav;
            }
            newCategoryToggle.navigation = tempNav;
            lastToggle = newCategoryToggle;

            // SetParent keeps the world transform by default, which is why localScale is reset to
            // one below.
            newCategory.transform.SetParent(categoriesPanel);

            //Setup the RectTransform
            newCategoryRect.anchorMax = new Vector2(1f, lastMax.y);
            newCategoryRect.anchorMin = new Vector2(0f, newCategoryRect.anchorMax.y - (1f / categories.Length));
            // Zero offsets make the rect fill its anchor area exactly.
            newCategoryRect.offsetMin = Vector2.zero;
            newCategoryRect.offsetMax = Vector2.zero;
            newCategoryRect.localScale = Vector3.one;
            lastMax = newCategoryRect.anchorMin;

            //Create UI Text gameobject for the category
            GameObject newCategoryText = new GameObject("Text", newCategoryTextTypes);
            Text text = newCategoryText.GetComponent<Text>();
            text.text = categories[j].categoryName;
            text.color = Color.black;
            text.resizeTextForBestFit = true;
            text.font = menuFont;
            text.alignment = TextAnchor.MiddleCenter;
            newCategoryText.transform.SetParent(newCategory.transform);

            //Setup the RectTransform
            RectTransform newOpRect = newCategoryText.GetComponent<RectTransform>();
            // The label stretches over the whole entry.
            newOpRect.anchorMin = Vector2.zero;
            newOpRect.anchorMax = Vector2.one;
            newOpRect.offsetMin = Vector2.zero;
            newOpRect.offsetMax = Vector2.zero;
            newOpRect.localScale = Vector3.one;
            // Only the first entry is reached by moving right from optionsButton.
            if (j == 0) {
                Navigation tempMenuOptionsNav = optionsButton.navigation;
                tempMenuOptionsNav.selectOnRight = newCategoryToggle;
                optionsButton.navigation = tempMenuOptionsNav;
            }
        }
        optionsPanel.gameObject.SetActive(false);
    }
}
