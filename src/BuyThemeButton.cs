/*
 * Runs a static pool of store buttons for the six themes. No theme is locked or priced, so a tap
 * only switches the selection. InitPool must run before GetInstance, which moves a button from
 * pool to actives and builds one if none is left. Cleanup and DestroyPool return or destroy them.
 * Tapping an unselected theme applies it through storePanel and MainThread and moves the highlight
 * from storePanel.currentBuyThemeButton to this button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyThemeButton : MonoBehaviour {
	public const int TOTAL_THEMES = 6;
	public const int POOL_SIZE = 6;
	
	public static ArrayList pool;
	public static ArrayList actives;
	
	public int themeID;
	public Image buttonFace;
	public Image themeFace;
	public Image buttonShadow;
	public StorePanel storePanel;
	
	private bool bEnabled;
	
	private void OnCreate() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void SetData(int themeID) {
		this.themeID = themeID;
		Sprite themeFaceSprite = DogDB.GetThemeFace(themeID);
		themeFace.sprite = themeFaceSprite;
	}
	
	/// <summary>
	/// Only the colours change: theme colours mark the selected theme and grey marks the rest.
	/// </summary>
	public void SetState(bool bEnabled) {
		this.bEnabled = bEnabled;
		
		if(bEnabled == true) {
			buttonFace.color = ShootStage.THEME_COLOR_SUBBUTTON;
			buttonShadow.color = ShootStage.THEME_COLOR_SHADOW;
		} else {
			buttonFace.color = MathLibrary.HexToColor("565656FF");
			buttonShadow.color = MathLibrary.HexToColor("2E2E2EFF");
		}
	}
	
	public static BuyThemeButton GetInstance() {
		// When the pool is empty a fresh button is made, so the count can go beyond POOL_SIZE.
		if(pool.Count < 1) pool.Add(MakeInstance());
		BuyThemeButton button = (BuyThemeButton) pool[0];
		pool.Remove(button);
		actives.Add(button);
		return button;
	}
	
	private static BuyThemeButton MakeInstance() {
		AssetManager assetManager = AssetManager.GetInstance();
		GameObject obj = Instantiate(assetManager.buyThemeButtonPrefab.gameObject);
		BuyThemeButton button = obj.GetComponent<BuyThemeButton>();
		button.OnCreate();
		
		button.gameObject.SetActive(false);
        button.gameObject.transform.SetParent(assetManager.transform);
        
		return button;
	}
		
	public static void InitPool() {
		if(pool == null) {
			pool = new ArrayList();
			actives = new ArrayList();
		}		
		// A pool short of POOL_SIZE is topped up by a full POOL_SIZE, turning 4 into 10.
		if(pool.Count < POOL_SIZE) {
			for(int i = 0; i < POOL_SIZE; i++) {			
				pool.Add(MakeInstance());
			}
		}
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
		// actives is not changed here; Cleanup removes the entry first.
		if(!pool.Contains(this)) pool.Add(this);
	}
	
	public static void Cleanup() {
		if(actives == null) return; //if it is null, it means the pool hasn't beein Instantiated, therefore, no need for cleanup
		while(actives.Count > 0) {
			BuyThemeButton button = (BuyThemeButton) actives[0];
			actives.RemoveAt(0);
			if(button == null || button.gameObject == null) continue;
			
			button.HideUI();
		}
	}
	
	public static void DestroyPool() {
		if(pool == null) return;
		while(pool.Count > 0) {
			BuyThemeButton button = (BuyThemeButton) pool[0];
			pool.RemoveAt(0);
			Destroy(button.gameObject);
		}
	}
	
	public void OnTap() {
		AssetManager.PlayClickSFX();
		MainThread mainThread = MainThread.GetInstance();
		
		// Tapping the theme already selected plays the click and does nothing else.
		if(bEnabled == false) {
			bEnabled = true;
			// The panel is given the new theme before the old current button is greyed, and
			// storePanel.currentBuyThemeButton must not be null at that point.
			storePanel.SetTheme(themeID);
			storePanel.currentBuyThemeButton.SetState(false);
			storePanel.currentBuyThemeButton = this;
			mainThread.SetThemeID(themeID);
			SetState(true);
		}
	}
}
