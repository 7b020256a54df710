/*
 * Runs a static pool of store buttons for the kiss faces, where only one owned kiss is selected at
 * a time. Pooling works in the same order as the other store buttons: InitPool before GetInstance,
 * Cleanup to return actives, and DestroyPool to remove pooled objects. On a tap, an owned kiss
 * becomes the current one. A locked kiss is first bought for 200 coins and then selected.
 * Selecting greys out storePanel.currentBuyKissButton, makes this button current and tells
 * MainThread the new kiss ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyKissButton : MonoBehaviour {
	/// <summary>
	/// Matches the twelve IDs GetKissFace resolves; other IDs fall back to the first kiss face.
	/// </summary>
	public const int TOTAL_KISSES = 12;
	public const int POOL_SIZE = 6;
	
	public static ArrayList pool;
	public static ArrayList actives;
	
	public int kissID;
	public Image buttonFace, buttonShadow;
	public Image kissFace;
	public CanvasGroup kissFaceCanvasGroup;
	public Image watermarkKiss;
	public StorePanel storePanel;
	
	private bool bEnabled;
	private bool bUnlocked;
	
	private void OnCreate() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void SetData(int kissID) {
		this.kissID = kissID;
		// The same sprite serves as the face and as the locked watermark, so a locked kiss still
		// hints at its picture.
		Sprite kissFaceSprite = DogDB.GetKissFace(kissID);
		kissFace.sprite = kissFaceSprite;
		watermarkKiss.sprite = kissFaceSprite;
	}
	
	public void SetState(bool bUnlocked, bool bEnabled) {
		this.bUnlocked = bUnlocked;
		this.bEnabled = bEnabled;
		
		// The enabled look marks the selected kiss; owned but unselected kisses are greyed at half
		// opacity.
		if(bUnlocked == true) {
			kissFace.gameObject.SetActive(true);
			watermarkKiss.gameObject.SetActive(false);
			
			if(bEnabled == true) {
				kissFaceCanvasGroup.alpha = 1;		
				buttonFace.color = ShootStage.THEME_COLOR_SUBBUTTON;
				buttonShadow.color = ShootStage.THEME_COLOR_SHADOW;
			} else {
				kissFaceCanvasGroup.alpha = 0.5f;		
				buttonFace.color = MathLibrary.HexToColor("565656FF");
				buttonShadow.color = MathLibrary.HexToColor("2E2E2EFF");
			}
		} else { // not visible
			kissFace.gameObject.SetActive(false);
			watermarkKiss.gameObject.SetActive(true);
			buttonFace.color = ShootStage.THEME_COLOR_BUTTON;
		}
	}
	
	public static BuyKissButton GetInstance() {
		// If the pool is empty a new button is built on demand rather than failing.
		if(pool.Count < 1) pool.Add(MakeInstance());
		BuyKissButton button = (BuyKissButton) pool[0];
		pool.Remove(button);
		actives.Add(button);
		return button;
	}
	
	private static BuyKissButton MakeInstance() {
		AssetManager assetManager = AssetManager.GetInstance();
		GameObject obj = Instantiate(assetManager.buyKissButtonPrefab.gameObject);
		BuyKissButton button = obj.GetComponent<BuyKissButton>();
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
		// A pool below POOL_SIZE gains a full POOL_SIZE more, so 4 becomes 10.
		if(pool.Count < POOL_SIZE) {
			for(int i = 0; i < POOL_SIZE; i++) {			
				pool.Add(MakeInstance());
			}
		}		
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
		// Leaves actives unchanged; Cleanup takes the entry out before calling this.
		if(!pool.Contains(this)) pool.Add(this);
	}
	
	public static void Cleanup() {
		if(actives == null) return; //if it is null, it means the pool hasn't beein Instantiated, therefore, no need for cleanup
		while(actives.Count > 0) {
			BuyKissButton button = (BuyKissButton) actives[0];
			actives.RemoveAt(0);
			if(button == null || button.gameObject == null) continue;
			
			button.HideUI();
		}
	}
	
	public static void DestroyPool() {
		if(pool == null) return;
		// Destroys only pooled buttons, not ones still listed in actives.
		while(pool.Count > 0) {
			BuyKissButton button = (BuyKissButton) pool[0];
			pool.RemoveAt(0);
			Destroy(button.gameObject);
		}
	}
	
	public void OnTap() {
		MainThread mainThread = MainThread.GetInstance();
		// Tapping the kiss that is already selected only plays the click; nothing changes.
		if(bUnlocked == true) { // bought already, change to this new kiss
			AssetManager.PlayClickSFX();
			if(bEnabled == false) {
				bEnabled = true;
				// storePanel.currentBuyKissButton must already point at a button, since it is
				// greyed out before being replaced.
				storePanel.currentBuyKissButton.SetState(true, false);
				storePanel.currentBuyKissButton = this;
				mainThread.SetCurrentKissID(kissID);
				SetState(true, true);
			}
		} else { // otherwise buy first
			// The price is written inline and matches BuyDogButton.DOG_COST, so changing one price
			// does not change the other.
			if(mainThread.GetCoins() >= 200) {
				AssetManager.PlayBuySFX();
				mainThread.AddCoins(-200);
				// After a purchase the kiss is selected at once, just as if an owned kiss had been
				// tapped.
				mainThread.UnlockKiss(kissID);
				storePanel.RefreshCoins();
				storePanel.currentBuyKissButton.SetState(true, false);
				storePanel.currentBuyKissButton = this;
				mainThread.SetCurrentKissID(kissID);
				SetState(true, true);
			} else {
				AssetManager.PlayClickAltSFX();	
			}
		}
	}
}
