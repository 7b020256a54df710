/*
 * Shows the current quest from MainThread with its progress bar and reward. The player can claim a
 * finished quest or, when an ad is loaded, skip an unfinished one by watching the ad. Claiming
 * pays the reward and moves on to the next quest; skipping moves on without a reward and uses one
 * of two skips, which are restored after the next claim. Both paths refresh this popup and the
 * stage's counters, then save.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPopup : BasicPopupScript {

	// ======================================================================= //
	// ---------------------------    CONSTANTS     -------------------------- //
	// ======================================================================= //
	
	
	// ======================================================================= //
	// ----------------------------    PUBLIC     ---------------------------- //
	// ======================================================================= //
	
	public BulgeButton questBox;
	public CanvasGroup claimButtonCanvasGroup;
	public GameObject claimButton, skipButton;
	public Text questDesc, questProgress, questReward;
	public Image questBar;
	public ShootStage shootStage;
	
	// ======================================================================= //
	// ---------------------------    PRIVATE    ---------------------------- //
	// ======================================================================= //

	private MainThread mainThread;
	
	/// <summary>
	/// Kept only in memory and never saved.
	/// </summary>
	private int skipsLeft = 2;

	// ======================================================================= //
	// ------------------------  INITIALIZATION  ----------------------------- //
	// ======================================================================= //	

	private void Init(){
		if(mainThread != null)
			return;
			
		bReturnToPool = false; // So the popup won't return to the pool
		
		mainThread = MainThread.GetInstance();
	}


	// ======================================================================= //
	// ----------------------    BUTTON EVENT HANDLERS   --------------------- //
	// ======================================================================= //	
	
	public void Show(){
		Init();
		
		AssetManager.PlayClickSFX();
	
		Refresh();
		
		Show(null, null);
	}
	
	private void Refresh(){
		shootStage.RefreshCoins();
		shootStage.RefreshQuests();
		
		questDesc.text = mainThread.GetQuestDesc();
		questProgress.text = ""+mainThread.GetQuestProgress()+"/"+mainThread.GetQuestMax();
		// The 1f makes the division floating point, so 6 of 15 fills 0.4 of the bar instead of the
		// integer result 0.
		questBar.fillAmount = (1f*mainThread.GetQuestProgress()) / mainThread.GetQuestMax();
		questReward.text = "+"+mainThread.GetQuestReward();
		
		// For an unfinished quest, the skip button is offered when an ad is ready and skips
		// remain; otherwise a half-transparent claim button is shown, which OnClaim ignores.
		if(mainThread.GetQuestProgress() < mainThread.GetQuestMax()){
			VideoAdHandler videoAdHandler = mainThread.GetVideoAdHandler();
			if(videoAdHandler.IsLoaded() && skipsLeft > 0){
				claimButton.SetActive(false);
				skipButton.SetActive(true);
			}
			else{
				claimButtonCanvasGroup.alpha = 0.5f;
				claimButton.SetActive(true);
				skipButton.SetActive(false);
			}
		}
		else{
			claimButtonCanvasGroup.alpha = 1.0f;
			claimButton.SetActive(true);
			skipButton.SetActive(false);
		}
		
	}
	
	public void OnClaim(){
		// Presses on an unfinished quest do nothing.
		if(mainThread.GetQuestProgress() < mainThread.GetQuestMax())
			return;
			
		skipsLeft = 2;
		
		// AddCoins saves the reward, then UpdateQuestID draws the next target; the SaveData below
		// stores the new quest.
		mainThread.AddCoins(mainThread.GetQuestReward());
    	mainThread.UpdateQuestID();
		
		Refresh();
		
		questBox.Bulge();
    	
		// The coin animation always shows 25 coins, whatever the reward is.
		shootStage.DropCoins(claimButton, 25); 
		
		mainThread.SaveData();
	}
	
	public void OnSkip(){
		
		// OnSkip doesn't check skipsLeft itself; Refresh hides the skip button once none remain.
		if(BGMManager.GetInstance() != null){
			BGMManager.GetInstance().Pause();
		} 
		
		VideoAdHandler videoAdHandler = mainThread.GetVideoAdHandler();
		videoAdHandler.Show(OnAdComplete, OnAdComplete);
	}
	
	private void OnAdComplete(){
		if(BGMManager.GetInstance() != null){
			BGMManager.GetInstance().Unpause();
		}
		
		skipsLeft--;
		
		AssetManager.PlayShootSFX();
	
    	mainThread.UpdateQuestID();
		
		Refresh();
		
		questBox.Bulge();
    	
		mainThread.SaveData();
	}
}
