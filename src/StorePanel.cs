/*
 * Builds and drives the store screen: three tabbed grids of pooled buttons for dogs, kisses and
 * themes. Init must run once before Show or Refresh. It takes one button per item from each button
 * pool, lays the buttons out two per row, sizes each scroll canvas and records the buttons for the
 * current kiss and theme. Show refreshes every button's state from MainThread, applies theme
 * colours and opens the dog tab, and the tab methods swap which scroll view is visible. OnBack
 * hides the panel and returns to the shoot stage's title.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StorePanel : MonoBehaviour
{
	/// <summary>
	/// Grid layout: column 0 sits at x -75 and column 1 at x 75, and each row steps 140 further
	/// down from y -75.
	/// </summary>
	public const float BUY_BUTTON_START_X = -75f;
	public const float BUY_BUTTON_START_Y = -75f;
	public const float BUY_BUTTON_INTERVAL_X = 150f;
	public const float BUY_BUTTON_INTERVAL_Y = -140f;

	public ShootStage shootStage;
	public Image topBar;
	public Image coinCounterBg;
	public Text totalCoinsText;

	public Image buyDogsTab;
	public Image buyKissesTab;
	public Image buyThemesTab;

	public ScrollRect buyDogsScrollRect;
	public GameObject buyDogsScrollCanvas;
	public ScrollRect buyKissesScrollRect;
	public GameObject buyKissesScrollCanvas;
	public ScrollRect buyThemesScrollRect;
	public GameObject buyThemesScrollCanvas;

	public Text soundSettingText;

	public BuyKissButton currentBuyKissButton;
	public BuyThemeButton currentBuyThemeButton;

	private List<BuyDogButton> buyDogButtons;
	private List<BuyKissButton> buyKissButtons;
	private List<BuyThemeButton> buyThemeButtons;

	public void Init()
	{
		BuyDogButton.InitPool();
		BuyKissButton.InitPool();
		BuyThemeButton.InitPool();

		DogDB dogDB = MainThread.GetInstance().GetDogDB();

		//Create a buy dog button for each dog in DogDB
		buyDogButtons = new List<BuyDogButton>();
		// Dog IDs run 1 to DogDB.TOTAL_DOGS; DogDB must hold data for each of them.
		for(int index = 0; index < DogDB.TOTAL_DOGS; index++)
		{
			// IDs start at 1 while list indices start at 0; Refresh and the current kiss and theme
			// lookups depend on index being ID - 1.
			int dogID = index + 1;

			BuyDogButton buyDogButton = BuyDogButton.GetInstance();
			buyDogButton.storePanel = this;
			buyDogButton.SetData(dogID, DogDB.GetDogFace(dogID), dogDB.GetDogData(dogID));
			// This is only an initial state; Refresh, called from Show, sets the real unlock and
			// enable flags.
			buyDogButton.SetState(true, true);
			buyDogButton.gameObject.transform.SetParent(buyDogsScrollCanvas.transform);
			buyDogButton.gameObject.SetActive(true);
			// Scale is reset after reparenting because SetParent keeps world scale by default and
			// would change the local scale.
			buyDogButton.gameObject.transform.localScale = Vector2.one;
			// For example, index 3 lands in column 3 % 2 = 1 and row 3 / 2 = 1, so x = -75 + 150 =
			// 75 and y = -75 - 140 = -215.
			buyDogButton.gameObject.transform.localPosition = new Vector2
			(
				BUY_BUTTON_START_X + (BUY_BUTTON_INTERVAL_X * (index % 2)),
				BUY_BUTTON_START_Y + (BUY_BUTTON_INTERVAL_Y * (index / 2))
			);
			buyDogButtons.Add(buyDogButton);
		}
		// A normalized y of 1 scrolls the list to its top.
		buyDogsScrollRect.normalizedPosition = new Vector2(0f, 1f);
		// Content height for 12 rows is -75 + 140 * 12 = 1605, at a width of 324.
		buyDogsScrollCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(324, (BUY_BUTTON_START_Y + Mathf.Abs(BUY_BUTTON_INTERVAL_Y * 12)));

		//Create a buy kiss button for each kiss
		buyKissButtons = new List<BuyKissButton>();
		for(int index = 0; index < BuyKissButton.TOTAL_KISSES; index++)
		{
			int kissID = index + 1;

			BuyKissButton buyKissButton = BuyKissButton.GetInstance();
			buyKissButton.storePanel = this;
			buyKissButton.SetData(kissID);
			buyKissButton.SetState(true, true);
			buyKissButton.gameObject.transform.SetParent(buyKissesScrollCanvas.transform);
			buyKissButton.gameObject.SetActive(true);
			buyKissButton.gameObject.transform.localScale = Vector2.one;
			buyKissButton.gameObject.transform.localPosition = new Vector2
			(
				BUY_BUTTON_START_X + (BUY_BUTTON_INTERVAL_X * (index % 2)),
				BUY_BUTTON_START_Y + (BUY_BUTTON_INTERVAL_Y * (index / 2))
			);
			buyKissButtons.Add(buyKissButton);
		}
		// GetCurrentKissID must fall within 1 to TOTAL_KISSES, or this index is out of range.
		currentBuyKissButton = buyKissButtons[MainThread.GetInstance().GetCurrentKissID() - 1];
		buyKissesScrollRect.normalizedPosition = new Vector2(0f, 1f);
		// Content height for 7 rows is -75 + 980 = 905.
		buyKissesScrollCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(324, (BUY_BUTTON_START_Y + Mathf.Abs(BUY_BUTTON_INTERVAL_Y * 7)));

		//Create a buy theme button for each theme
		buyThemeButtons = new List<BuyThemeButton>();
		for(int index = 0; index < BuyThemeButton.TOTAL_THEMES; index++)
		{
			int themeID = index + 1;

			BuyThemeButton buyThemeButton = BuyThemeButton.GetInstance();
			buyThemeButton.storePanel = this;
			buyThemeButton.SetData(themeID);
			buyThemeButton.SetState(true);
			buyThemeButton.gameObject.transform.SetParent(buyThemesScrollCanvas.transform);
			buyThemeButton.gameObject.SetActive(true);
			buyThemeButton.gameObject.transform.localScale = Vector2.one;
			buyThemeButton.gameObject.transform.localPosition = new Vector2
			(
				BUY_BUTTON_START_X + (BUY_BUTTON_INTERVAL_X * (index % 2)),
				BUY_BUTTON_START_Y + (BUY_BUTTON_INTERVAL_Y * (index / 2))
			);
			buyThemeButtons.Add(buyThemeButton);
		}
		// The theme ID from MainThread must fall within 1 to TOTAL_THEMES for this lookup.
		currentBuyThemeButton = buyThemeButtons[MainThread.GetInstance().GetThemeID() - 1];
		buyThemesScrollRect.normalizedPosition = new Vector2(0f, 1f);
		// Content height for 4 rows is -75 + 560 = 485.
		buyThemesScrollCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(324, (BUY_BUTTON_START_Y + Mathf.Abs(BUY_BUTTON_INTERVAL_Y * 4)));
	}

	public void Show()
	{
		// Refresh uses the button lists, so Init must already have run.
		Refresh();

		// The sound label reflects only the BGM flag.
		if(GameDataScript.BGM_ENABLED)
			soundSettingText.text = "Sounds: ON";
		else
			soundSettingText.text = "Sounds: OFF";

		topBar.color = ShootStage.THEME_COLOR_SHADOW;
		coinCounterBg.color = ShootStage.THEME_COLOR_BUTTON;

		gameObject.SetActive(true);

		// ShowDogs plays a click sound too, so opening the store always clicks.
		ShowDogs();
	}

	public void ShowDogs()
	{
		AssetManager.PlayClickSFX();
		buyDogsTab.color = ShootStage.THEME_COLOR_BUTTON;
		buyKissesTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyThemesTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyDogsScrollRect.gameObject.SetActive(true);
		buyKissesScrollRect.gameObject.SetActive(false);
		buyThemesScrollRect.gameObject.SetActive(false);
	}

	public void ShowKisses()
	{
		AssetManager.PlayClickSFX();
		buyDogsTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyKissesTab.color = ShootStage.THEME_COLOR_BUTTON;
		buyThemesTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyDogsScrollRect.gameObject.SetActive(false);
		buyKissesScrollRect.gameObject.SetActive(true);
		buyThemesScrollRect.gameObject.SetActive(false);
	}

	public void ShowThemes()
	{
		AssetManager.PlayClickSFX();
		buyDogsTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyKissesTab.color = ShootStage.THEME_COLOR_BUTTON_DISABLED;
		buyThemesTab.color = ShootStage.THEME_COLOR_BUTTON;
		buyDogsScrollRect.gameObject.SetActive(false);
		buyKissesScrollRect.gameObject.SetActive(false);
		buyThemesScrollRect.gameObject.SetActive(true);
	}

	public void Refresh()
	{
		MainThread mainThread = MainThread.GetInstance();
		//Set each buy dog button's state
		for(int index = 0; index < buyDogButtons.Count; index++)
		{
			// Each dog button gets the unlocked and enabled flags for dog ID index + 1.
			buyDogButtons[index].SetState(mainThread.IsDogUnlocked(index + 1), mainThread.IsDogEnabled(index + 1));
		}
		for(int index = 0; index < buyKissButtons.Count; index++)
		{
			// Only the button whose ID matches the current kiss gets true as its second flag.
			buyKissButtons[index].SetState(mainThread.IsKissUnlocked(index + 1), mainThread.GetCurrentKissID() == (index + 1));
		}
		for(int index = 0; index < buyThemeButtons.Count; index++)
		{
			// Exactly one theme button, the current theme's, is marked selected.
			buyThemeButtons[index].SetState(mainThread.GetThemeID() == (index + 1));
		}

		RefreshCoins();
	}

	public void RefreshCoins()
	{
		// Adding the count to an empty string turns it into text.
		totalCoinsText.text = string.Empty + MainThread.GetInstance().GetCoins();
	}

	public void OnBack()
	{
		AssetManager.PlayClickAltSFX();

		// The store panel is hidden before the shoot stage is re-enabled and its title shown.
		gameObject.SetActive(false);

		shootStage.gameObject.SetActive(true);
		shootStage.ShowTitle();
	}


	public void SetTheme(int themeID)
	{
		// Theme changes go through the shoot stage.
		shootStage.SetTheme(themeID);
	}
}
