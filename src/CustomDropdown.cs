/*
 * Builds a drop-down list from a template row. AddItem clones the template into dropDownCanvas and
 * stacks the copies downward, and ToggleDropdown shows or hides the list. OnSelectItem is reached
 * from a row's click or from SelectItem; it updates the label and reports the new itemID through
 * dropdownCallback. The first item added becomes the initial selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CustomDropdown : MonoBehaviour {
    public CustomDropdownItem itemTemplate;
	public int paddingX;
	public int paddingY;
    public Text selectedItemText;
    public GameObject dropDownCanvas;

    /// <summary>
    /// Row spacing, read from the template's RectTransform height in Init.
    /// </summary>
    private float itemHeight;
    /// <summary>
    /// Stays -1 until the first AddItem or SetSelectedItemData.
    /// </summary>
    private int currentItemID = -1;
    private List<CustomDropdownItem> items = new List<CustomDropdownItem>();

    public delegate void DropdownCallback(int itemID);
    public DropdownCallback dropdownCallback = null;

    /*
     * Initialization function
     */
    private void Init()
    {
        this.dropDownCanvas.SetActive(false);
        this.itemHeight = this.itemTemplate.gameObject.GetComponent<RectTransform>().rect.height;
    }

    /*
     * Public usage methods
     */
    public void AddItem(int itemID, string itemName, bool bEnabled)
    {
        // Runs on every add, so adding an item also hides the list and re-reads the row height.
        this.Init();

        int trueItemCount = this.items.Count;
        if(trueItemCount == 0)
        {
            this.currentItemID = itemID;
            this.selectedItemText.text = itemName;
        }

        CustomDropdownItem newItem = GameObject.Instantiate(this.itemTemplate).GetComponent<CustomDropdownItem>();
        newItem.transform.SetParent(this.dropDownCanvas.transform);
        newItem.transform.localScale = Vector3.one;
        // Each row sits one itemHeight below the previous one: with paddingY 0 and height 30, the
        // third row (count 2) lands at y -60.
        newItem.transform.localPosition = new Vector3(this.paddingX, this.paddingY - (trueItemCount * this.itemHeight), 0);

        newItem.itemID = itemID;
        newItem.itemText.text = itemName;
        newItem.bEnabled = bEnabled;

        // re-enable item because for some reasons its deactivated
        newItem.gameObject.SetActive(true);

        this.items.Add(newItem);
    }

    /// <summary>
    /// Changes the shown selection without invoking dropdownCallback.
    /// </summary>
    public void SetSelectedItemData(int itemID, string itemName)
    {
        this.currentItemID = itemID;
        this.selectedItemText.text = itemName;
    }

    public void ToggleDropdown()
    {
        AssetManager.PlayClickSFX();
        this.dropDownCanvas.SetActive(!this.dropDownCanvas.activeSelf);
    }

    public void OnSelectItem(CustomDropdownItem item, bool bEnabled)
    {
        AssetManager.PlayClickAltSFX();
        this.dropDownCanvas.SetActive(false);

        // Picking the current item or a disabled one just closes the list.
        if (this.currentItemID == item.itemID || !bEnabled)
            return;

        this.selectedItemText.text = item.itemText.text;

        this.currentItemID = item.itemID;
        if(this.dropdownCallback != null)
        {
            this.dropdownCallback(item.itemID);
        }
    }

    public void Hide()
    {
        this.dropDownCanvas.SetActive(false);
    }

    /// <summary>
    /// i indexes rows in the order they were added, not by itemID, and the row's enabled flag is
    /// bypassed.
    /// </summary>
    public void SelectItem(int i)
    {
        this.OnSelectItem(this.items[i], true);
    }
}
