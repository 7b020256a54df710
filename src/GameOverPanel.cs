/*
 * Runs the game-over screen: ShootStage.ShowGameOver records the score and calls Show, which fades
 * the panel in, prints the best score for the game type and slides the buttons in from offset
 * positions after a one-second delay. Update counts the time since Show, and every tap handler
 * returns early until 1.5 s have passed. From the third game over on, when a video ad is loaded,
 * an ad button appears. OnShowAd plays the ad, and OnAdComplete pays COINS_PER_AD coins, which
 * MainThread.AddCoins saves, and animates them on the stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour {

	// ======================================================================= //
	// ---------------------------    CONSTANTS     -------------------------- //
	// ======================================================================= //
	
	
	// ======================================================================= //
	// ----------------------------    PUBLIC     ---------------------------- //
	// ======================================================================= //
	
	public const int COINS_PER_AD = 25;
	
	// You can edit these.
	public GameObject againButton, leaderboardButton, shareButton;
	public Text bestScoreText;
	public ShootStage shootStage;
	public GameObject showAdButton;
	public QuestPopup questPopup;
	
	// ======================================================================= //
	// ---------------------------    PRIVATE    ---------------------------- //
	// ======================================================================= //
	
	private TweenHandler tweenHandler, 
		againButtonTweenHandler, leaderboardButtonTweenHandler, shareButtonTweenHandler, showAdButtonTweenHandler;
	
	// Time delay for the buttons to be interactive, so to prevent missclicking.
	private float onShowCounter = 0.0f;
	
	/// <summary>
	/// Game overs since the ad button was last offered; Show raises it and resets it to 0 only when
	/// the button is actually shown.
	/// </summary>
	private int gamesPlayed = 0;
	
	// Ad related
	private VideoAdHandler videoAdHandler = null;
	/// <summary>
	/// Set when the ad button is shown and cleared on the first accepted tap, so one showing of the
	/// button starts at most one ad.
	/// </summary>
	private bool bCanRedeemAd = false;
	
	// ======================================================================= //
	// ------------------------  INITIALIZATION  ----------------------------- //
	// ======================================================================= //	
	
	void Awake(){
		// Awake can run before MainThread.Start creates the ad handler, so Show fetches it again.
		videoAdHandler = MainThread.GetInstance().GetVideoAdHandler();
		tweenHandler = new TweenHandler(gameObject);
		againButtonTweenHandler = new TweenHandler(againButton);
		leaderboardButtonTweenHandler = new TweenHandler(leaderboardButton);
		shareButtonTweenHandler = new TweenHandler(shareButton);
		showAdButtonTweenHandler = new TweenHandler(showAdButton);
		// The panel starts hidden, and FixedUpdate only runs while it is active, so the tweens sit
		// idle until Show.
		gameObject.SetActive(false);
	}
	
	void Update(){
		// This is to prevent missclicks. 
		if(onShowCounter < 1.5f){
			// The counter stops at about 1.5 s, the threshold every tap handler checks; Show sets
			// it back to 0.
			onShowCounter += Time.deltaTime;
		}
	}
	
	// ======================================================================= //
	// ------------------------   ANIMATIONS    ------------------------------ //
	// ======================================================================= //	
	
	void FixedUpdate(){
		// Each TweenHandler advances its fade and slide only when stepped here, so all five must
		// be stepped every fixed frame.
		tweenHandler.FixedUpdate();
		againButtonTweenHandler.FixedUpdate();
		leaderboardButtonTweenHandler.FixedUpdate();
		shareButtonTweenHandler.FixedUpdate();
		showAdButtonTweenHandler.FixedUpdate();
	}
	
	// ======================================================================= //
	// ------------------------   PUBLIC METHODS    ------------------------- //
	// ======================================================================= //	
	
	public void Show(int gameType){
		// With an ad always loaded, the button shows at the 3rd, 6th and 9th game overs, because
		// the count passes 2 and is then reset to 0.
		gamesPlayed++;
	
		onShowCounter = 0.0f;
		videoAdHandler = MainThread.GetInstance().GetVideoAdHandler();
		
		gameObject.SetActive(true);
		
		// ShootStage.ShowGameOver records the score before calling Show, so this best score
		// already includes the game just ended.
		bestScoreText.text = ""+MainThread.GetInstance().GetBestScore(gameType);
		
		tweenHandler.SetAlpha(0.0f);
		tweenHandler.SetTargetAlpha(1.0f, 0.5f);
		
		// If no ad is loaded the count is not reset, so the button appears at the first later game
		// over that finds an ad loaded.
		if(gamesPlayed > 2 && videoAdHandler.IsLoaded()){
			bCanRedeemAd = true;
			showAdButtonTweenHandler.SetDelay(1.0f);
			showAdButtonTweenHandler.SetAlpha(0.0f);
			showAdButtonTweenHandler.SetTargetAlpha(1.0f, 0.5f);
			showAdButtonTweenHandler.moveDuration = 0.5f;
			showAdButtonTweenHandler.transition = (int) TweenHandler.TweenTransition.SMOOTHSTOP2;
			showAdButtonTweenHandler.SetToOrigPos();
			// DisplacePos moves the button off its original spot and GoToOrigPos tweens it back,
			// so this button slides in from 50 units up while it fades in.
			showAdButtonTweenHandler.DisplacePos(0.0f, 50.0f);
			showAdButtonTweenHandler.GoToOrigPos();
			showAdButton.gameObject.SetActive(true);
			gamesPlayed = 0;
		}
		else{
			showAdButton.gameObject.SetActive(false);
		}
		
		// Every button waits 1.0 s, then fades and moves for 0.5 s, finishing near the same 1.5 s
		// mark after which the tap handlers respond.
		againButtonTweenHandler.SetDelay(1.0f);
		againButtonTweenHandler.SetAlpha(0.0f);
		againButtonTweenHandler.SetTargetAlpha(1.0f, 0.5f);
		againButtonTweenHandler.moveDuration = 0.5f;
		againButtonTweenHandler.transition = (int) TweenHandler.TweenTransition.SMOOTHSTOP2;
		againButtonTweenHandler.SetToOrigPos();
		// The again button starts 50 units below; the next two start 100 units to the right and to
		// the left, and all return to their original positions.
		againButtonTweenHandler.DisplacePos(0.0f, -50.0f);
		againButtonTweenHandler.GoToOrigPos();
		
		leaderboardButtonTweenHandler.SetDelay(1.0f);
		leaderboardButtonTweenHandler.SetAlpha(0.0f);
		leaderboardButtonTweenHandler.SetTargetAlpha(1.0f, 0.5f);
		leaderboardButtonTweenHandler.moveDuration = 0.5f;
		leaderboardButtonTweenHandler.transition = (int) TweenHandler.TweenTransition.SMOOTHSTOP2;
		leaderboardButtonTweenHandler.SetToOrigPos();
		leaderboardButtonTweenHandler.DisplacePos(100.0f, 0.0f);
		leaderboardButtonTweenHandler.GoToOrigPos();
		
		shareButtonTweenHandler.SetDelay(1.0f);
		shareButtonTweenHandler.SetAlpha(0.0f);
		shareButtonTweenHandler.SetTargetAlpha(1.0f, 0.5f);
		shareButtonTweenHandler.moveDuration = 0.5f;
		shareButtonTweenHandler.transition = (int) TweenHandler.TweenTransition.SMOOTHSTOP2;
		shareButtonTweenHandler.SetToOrigPos();
		shareButtonTweenHandler.DisplacePos(-100.0f, 0.0f);
		shareButtonTweenHandler.GoToOrigPos();
	}
	
	/// <summary>
	/// While the panel is inactive, Update and FixedUpdate stop, so the tap guard and the tweens
	/// resume only on the next Show.
	/// </summary>
	public void Hide(){
		gameObject.SetActive(false);
	}

	// ======================================================================= //
	// ------------------------   EVENT HANDLERS    ------------------------- //
	// ======================================================================= //	

	public void OnAgain(){
		// Taps during the first 1.5 s after Show, while the buttons are still animating in, do
		// nothing.
		if(onShowCounter < 1.5f){
			return;
		}	
	
        AssetManager.PlayClickSFX();
		// ShowTitle hides this panel, clears the targets, resets the stage and saves the data.
		shootStage.ShowTitle();
	}
	
    public void OnShowQuests()
    {
    	if(onShowCounter < 1.5f){
			return;
		}	
    	// QuestPopup.Show plays the click sound itself, so none is played here.
    	questPopup.Show();
    }
           
    public void OnRate(){
    	
    	if(onShowCounter < 1.5f){
			return;
		}	
    
		AssetManager.PlayClickSFX();
		
		shootStage.OnRate();
	}
	
	public void OnShowAd(){
		
		if(onShowCounter < 1.5f){
			return;
		}
		
		// Blocks a second ad once the reward for this showing has been started.
		if(!bCanRedeemAd){
			return;
		}
		
		// Music stays paused while the ad plays and is resumed in OnAdComplete.
		if(BGMManager.GetInstance() != null){
			BGMManager.GetInstance().Pause();
		} 
		
			
		AssetManager.PlayClickSFX();
		
		bCanRedeemAd = false;
		// Both callbacks are OnAdComplete, so whichever one the handler invokes resumes the music
		// and pays the coins.
		videoAdHandler.Show(OnAdComplete, OnAdComplete);
	}
	
	private void OnAdComplete(){
		if(BGMManager.GetInstance() != null){
			BGMManager.GetInstance().Unpause();
		}
		
		// AddCoins also saves all data, so the reward is stored at once.
		MainThread.GetInstance().AddCoins(COINS_PER_AD);
    	
    	// DropCoins animates up to COINS_PER_AD pooled coins from the button, or fewer if the pool
    	// runs out; the coin total was already raised above.
    	shootStage.DropCoins(showAdButton, COINS_PER_AD);
		shootStage.DropItem(showAdButton.gameObject, AssetManager.GetInstance().coin, "+"+COINS_PER_AD);
		shootStage.RefreshCoins();
	
		// The button fades out over 0.25 s but stays active, and bCanRedeemAd keeps further taps
		// from doing anything.
		showAdButtonTweenHandler.SetTargetAlpha(0.0f, 0.25f);
	}
}
