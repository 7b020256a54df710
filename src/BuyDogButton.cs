/*
 * Runs a static pool of store buttons, one per dog, each showing a dog face with eyes and mouth
 * placed from DogData. InitPool must run before GetInstance, because pool and actives are created
 * only there. GetInstance moves a button from pool to actives and makes one if the pool is empty.
 * Cleanup moves every active button back, and DestroyPool destroys the pooled ones. A tap either
 * turns an owned dog on or off through MainThread or, for a locked dog, spends DOG_COST coins to
 * unlock it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuyDogButton : MonoBehaviour {
	public const int POOL_SIZE = 6;
	public const int DOG_COST = 200;
	
	public static ArrayList pool;
	public static ArrayList actives;
	
	public int dogID;
	public Image buttonFace, buttonShadow;
	public Image dogFace;
	public CanvasGroup dogFaceCanvasGroup;
	public GameObject leftEye;
	public GameObject rightEye;
	public GameObject mouth;
	public Image watermarkDog;
	public StorePanel storePanel;
	
	private bool bEnabled;
	private bool bUnlocked;
	
	private void OnCreate() {
		DontDestroyOnLoad(gameObject);
	}
	
	public void SetData(int dogID, Sprite dogFaceSprite, DogData dogData) {
		this.dogID = dogID;
		dogFace.sprite = dogFaceSprite;
		watermarkDog.sprite = dogFaceSprite;
		// The right eye mirrors the left across x: an eyePos of (-22, -11) puts the left eye at
		// (-22, -11) and the right eye at (22, -11).
		leftEye.transform.localPosition = new Vector2(dogData.eyePos.x,dogData.eyePos.y);
		rightEye.transform.localPosition = new Vector2(-dogData.eyePos.x,dogData.eyePos.y);
		mouth.transform.localPosition = new Vector2(dogData.mouthPos.x,dogData.mouthPos.y);
	}
	
	public void SetState(bool bUnlocked, bool bEnabled) {
		this.bUnlocked = bUnlocked;
		this.bEnabled = bEnabled;
		
		// Owned dogs show the real face, with full opacity and theme colours when enabled or half
		// opacity and grey when disabled. Locked dogs show only the watermark, and their shadow
		// colour is left as it was.
		if(bUnlocked == true) {
			dogFace.gameObject.SetActive(true);
			watermarkDog.gameObject.SetActive(false);
			
			if(bEnabled == true) {
				dogFaceCanvasGroup.alpha = 1;		
				buttonFace.color = ShootStage.THEME_COLOR_SUBBUTTON;
				buttonShadow.color = ShootStage.THEME_COLOR_SHADOW;
			} else {
				dogFaceCanvasGroup.alpha = 0.5f;		
				buttonFace.color = MathLibrary.HexToColor("565656FF");
				buttonShadow.color = MathLibrary.HexToColor("2E2E2EFF");
			}
		} else { // not visible
			dogFace.gameObject.SetActive(false);
			watermarkDog.gameObject.SetActive(true);
			buttonFace.color = ShootStage.THEME_COLOR_BUTTON;
		}
	}
	
	public static BuyDogButton GetInstance() {
		// An empty pool never fails here: a new button is made on demand, so more than POOL_SIZE
		// buttons can exist.
		if(pool.Count < 1) pool.Add(MakeInstance());
		BuyDogButton button = (BuyDogButton) pool[0];
		pool.Remove(button);
		actives.Add(button);
		return button;
	}
	
	private static BuyDogButton MakeInstance() {
		AssetManager assetManager = AssetManager.GetInstance();
		GameObject obj = Instantiate(assetManager.buyDogButtonPrefab.gameObject);
		BuyDogButton button = obj.GetComponent<BuyDogButton>();
		button.OnCreate();
		
		// New buttons start inactive under the AssetManager object, the same place HideUI returns
		// them to.
		button.gameObject.SetActive(false);
        button.gameObject.transform.SetParent(assetManager.transform);
        
		return button;
	}
		
	public static void InitPool() {
		if(pool == null) {
			pool = new ArrayList();
			actives = new ArrayList();
		}		
		// When the pool holds fewer than POOL_SIZE buttons, a full POOL_SIZE more are added: a
		// pool of 4 grows to 10.
		if(pool.Count < POOL_SIZE) {
			for(int i = 0; i < POOL_SIZE; i++) {			
				pool.Add(MakeInstance());
			}
		}
		
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
		// This leaves the actives list as it is; Cleanup removes the entry itself before calling
		// here.
		if(!pool.Contains(this)) pool.Add(this);
	}
	
	public static void Cleanup() {
		if(actives == null) return; //if it is null, it means the pool hasn't beein Instantiated, therefore, no need for cleanup
		while(actives.Count > 0) {
			BuyDogButton button = (BuyDogButton) actives[0];
			actives.RemoveAt(0);
			// Buttons whose objects are already gone are dropped from actives without being
			// pooled.
			if(button == null || button.gameObject == null) continue;
			
			button.HideUI();
		}
	}
	
	public static void DestroyPool() {
		if(pool == null) return;
		// Only pooled buttons are destroyed; any still in actives are not touched.
		while(pool.Count > 0) {
			BuyDogButton button = (BuyDogButton) pool[0];
			pool.RemoveAt(0);
			Destroy(button.gameObject);
		}
	}
	
	public void OnTap() {
		MainThread mainThread = MainThread.GetInstance();
		if(bUnlocked == true) {
			bEnabled = !bEnabled;
			if(bEnabled == true) {
				AssetManager.PlayClickSFX();
			} else {
				AssetManager.PlayClickAltSFX();
			}
			mainThread.SetIsDogEnabled(dogID, bEnabled);
			SetState(bUnlocked, bEnabled);
		} else {
			// Buying with 250 coins leaves 50, unlocks the dog and shows it as enabled at once;
			// with 199 coins only the alternate click plays.
			if(mainThread.GetCoins() >= DOG_COST) {
				AssetManager.PlayBuySFX();
				mainThread.AddCoins(-DOG_COST);
				mainThread.UnlockDog(dogID);
				storePanel.RefreshCoins();
				SetState(true, true);
			} else {
				AssetManager.PlayClickAltSFX();	
			}
		}
	}
}
