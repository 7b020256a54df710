/*
 * Pools up to POOL_SIZE coin sprites that pop out from a point, scatter, wait and then shrink away
 * before returning to the pool. Init starts the chain, each tween's completion callback starts the
 * next step (Init, then FadeOut, then HideUI), and HideUI takes the coin out of actives and puts
 * it back in the pool. InitPool must run first. Unlike the store buttons, GetInstance returns null
 * when every coin is in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinScript : MonoBehaviour {
	public const int POOL_SIZE = 10;
	public const float MIN_DELTA_X = 20;
	public const float MIN_DELTA_Y = 20;
	public const float MAX_DELTA_X = 100;
	public const float MAX_DELTA_Y = 100;
	
	public static ArrayList pool;
	public static ArrayList actives;
	
	private TweenHandler tweenHandler;
	private MainThread mainThread;
	
	void OnCreate() {
		tweenHandler = new TweenHandler(gameObject);
		DontDestroyOnLoad(gameObject);
	}
	
	 void FixedUpdate () {
		tweenHandler.FixedUpdate();
	}
	
	public void Init(float posX, float posY) {
		if(mainThread == null) {
			mainThread = MainThread.GetInstance();
		}
		tweenHandler.SetPos(posX, posY);
        tweenHandler.SetScale(0,0,0);
        tweenHandler.SetTargetScale(1,1,1, 0.25f);
		// Each axis gets an offset of (1 - 2r) times a distance between 20 and 100: with r = 0.75
		// and a distance of 60, the offset is (1 - 1.5) × 60 = -30.
		tweenHandler.SetTargetPos(posX + (1-MathLibrary.Randomize(0,1)*2)*MathLibrary.Randomize(MIN_DELTA_X,MAX_DELTA_X), posY + (1-MathLibrary.Randomize(0,1)*2)*MathLibrary.Randomize(MIN_DELTA_Y,MAX_DELTA_Y));
        tweenHandler.moveDuration = 0.5f;
        tweenHandler.transition = (int)TweenHandler.TweenTransition.QUADRATIC;
		tweenHandler.onCompleteCallback = FadeOut;
		gameObject.SetActive(true);
	}
	
	public void FadeOut() {
		// The coin rests for the delay before its height shrinks to zero over 0.5 seconds, while
		// width stays 1.
		tweenHandler.SetDelay(2);
		tweenHandler.SetTargetScale(1,0,1, 0.5f);
		tweenHandler.onCompleteCallback = HideUI;
	}
	
	public void HideUI() {
		gameObject.SetActive(false);
		gameObject.transform.SetParent(AssetManager.GetInstance().gameObject.transform);
		// Coins remove themselves from actives here; when Cleanup already did so, ArrayList.Remove
		// finds nothing and does nothing.
		actives.Remove(this);
		if(!pool.Contains(this)) pool.Add(this);
	}
	
	public static CoinScript GetInstance () {
		// Callers must handle null, since no coin is created beyond the pool.
		if(pool.Count < 1) return null;
		CoinScript coin = (CoinScript) pool[0];
		pool.Remove(coin);
		actives.Add(coin);
		return coin;
	}
	
	public static CoinScript MakeInstance() {
		AssetManager assetManager = AssetManager.GetInstance();
		GameObject obj = Instantiate(assetManager.coinPrefab.gameObject);
		CoinScript coin = obj.GetComponent<CoinScript>();
		coin.OnCreate();
		
		coin.gameObject.SetActive(false);
        coin.gameObject.transform.SetParent(assetManager.gameObject.transform);
		
		 return coin;
	}
		
	public static void InitPool () {
		if(pool == null) {
			pool = new ArrayList();
			actives = new ArrayList();
		}		
		if(pool.Count < POOL_SIZE) {
			for(int i = 0; i < POOL_SIZE; i++) {
				pool.Add(MakeInstance());
			}
		}
	}
	
	public static void Cleanup() {
		if(actives == null) return; //if it is null, it means the pool hasn't beein Instantiated, therefore, no need for cleanup
		while(actives.Count > 0) {
			CoinScript coin = (CoinScript) actives[0];
			actives.RemoveAt(0);
			if(coin == null || coin.gameObject == null) continue;
			
			// The running tween is stopped before the coin is hidden and returned to the pool.
			coin.tweenHandler.Stop();
			coin.HideUI();
		}
	}
}
