/*
 * Runs the shooting game on the main screen through three states: title, playing and game over. A
 * tap on the title hides the menu buttons and starts play, and every tap calls bullet.Shoot. While
 * playing, FixedUpdate tests the bullet against the live targets every 0.05 s. A hit scores
 * points, feeds the quest counters in MainThread and may pay coins for a star dog, and a new
 * target spawns once none remain. ShowGameOver records the best score and opens GameOverPanel,
 * whose again button calls ShowTitle to clear the targets, reset the stage and save.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJSON;

public class ShootStage : MonoBehaviour {

	// ======================================================================= //
	// ---------------------------    CONSTANTS     -------------------------- //
	// ======================================================================= //

	public const int STATE_TITLE = 0, STATE_PLAYING = 1, STATE_GAME_OVER = 2;
	public const int TYPE_NORMAL = 0;
	
	
	/// <summary>
	/// Shared button and shadow colors, parsed once from RGBA hex strings.
	/// </summary>
	public static Color 
		THEME_COLOR_BUTTON = MathLibrary.HexToColor("CF0040FF"),
		THEME_COLOR_SHADOW = MathLibrary.HexToColor("4A1194FF"),
		THEME_COLOR_SUBBUTTON = MathLibrary.HexToColor("0063FFFF"),
		THEME_COLOR_BUTTON_DISABLED = MathLibrary.HexToColor("7B0026FF");
	
	// ======================================================================= //
	// ----------------------------    PUBLIC     ---------------------------- //
	// ======================================================================= //

	public Image bg;
	
    public Bullet bullet;
    public StageButton playButton, shopButton, rateButton, modesButton, questsButton;
    public GameObject logo;
    public Text scoreText, questCounterText;
    public GameObject questNoticeIcon;
    public Animator questFlagAnimator;
    public Text totalCoinsText;
    public GameOverPanel gameOverPanel;
    public StorePanel storePanel;
    public Text soundSettingText;
	
	// ======================================================================= //
	// ---------------------------    PRIVATE    ---------------------------- //
	// ======================================================================= //	
	
	private int spawnCounter = 0, score = 0, state = STATE_TITLE;
	
	/// <summary>
	/// Targets currently on screen; Spawn adds to it and a hit removes from it.
	/// </summary>
	private List<Target> targets = new List<Target>();
	private float checkCounter = 0.0f;
	private TweenHandler scoreTweenHandler, logoTweenHandler;
	
	private int gameType = TYPE_NORMAL;
	
	private MainThread mainThread;
	
	/// <summary>
	/// IDs of unlocked dogs whose flag is 1, rebuilt by Reset; Spawn picks dog types from it in
	/// rotation.
	/// </summary>
	private List<int> enabledDogs = new List<int>();
	/// <summary>
	/// Offset into enabledDogs, so each game starts its rotation at a random dog.
	/// </summary>
	private int spawnRand =1;
	
	// ======================================================================= //
	// ------------------------  INITIALIZATION  ----------------------------- //
	// ======================================================================= //	

	private void Start(){
	
		// Init pools
		Target.InitPool();
		// The pools must exist before Reset spawns the first target.
		CoinScript.InitPool();
		ItemDropScript.InitPool();
		storePanel.Init();
		
        storePanel.gameObject.SetActive(false);
		
		// mainThread and the tween handlers must be set before Reset, which reads dog data and
		// fades the score and logo.
		mainThread = MainThread.GetInstance();
		scoreTweenHandler = new TweenHandler(scoreText.gameObject);
		logoTweenHandler = new TweenHandler(logo);
		
		Reset();
		
	}
	
	// ======================================================================= //
	// ---------------------------    CALLBACKS    -------------------------- //
	// ======================================================================= //	

	private void FixedUpdate(){
		
		// Check collision.
		if(state == STATE_PLAYING){
			checkCounter += Time.deltaTime;
			// In FixedUpdate, Time.deltaTime is the fixed step; with a 0.02 s step, the counter
			// passes 0.05 on every third step.
			if(checkCounter >= 0.05f){
				checkCounter = 0.0f;
				CheckTargets();
			}
		}
		
		// Handle animations
		if(scoreTweenHandler != null){
			// The null check skips this stepping until Start has built the handlers.
			scoreTweenHandler.FixedUpdate();
			logoTweenHandler.FixedUpdate();
		}
	
	}

	// ======================================================================= //
	// ----------------------    HANDLER METHODS    -------------------------- //
	// ======================================================================= //	

	public void Reset(){
	
		RefreshCoins();
		RefreshQuests();
	
		spawnCounter = 0;
		score = 0;
		
		enabledDogs.Clear();
		// Only dogs flagged 1 spawn; if the player disabled all of them, dog 1 is used.
		foreach (KeyValuePair<int,int> entry in mainThread.GetDogsUnlocked()){
			if(entry.Value == 1 /* Enabled */){
				enabledDogs.Add(entry.Key);
			}
		}
		
		if(enabledDogs.Count < 1){
			enabledDogs.Add(1);
		}
		
		spawnRand = MathLibrary.Randomize(1, enabledDogs.Count - 1);
		// spawnCounter is 0 here, so this first target gets MOVEMENT_START.
		Spawn();
		
		SetTheme(mainThread.GetThemeID());
		
		bullet.Reset();
		
		playButton.Show();
		shopButton.Show();
		rateButton.Show();
		modesButton.Show();
		questsButton.Show();
		
		// Hides the score and shows the logo for the title screen; OnTap reverses both.
		scoreTweenHandler.SetTargetAlpha(0.0f, 0.25f);
		logoTweenHandler.SetTargetAlpha(1.0f, 0.25f);
	}
	
	public void OnTap(){
	
		if(state == STATE_TITLE){
			playButton.Hide();
			shopButton.Hide();
			rateButton.Hide();
			modesButton.Hide();
			questsButton.Hide();
			state = STATE_PLAYING;
			scoreText.text = ""+score;
			
			scoreTweenHandler.SetTargetAlpha(1.0f, 0.25f);
			logoTweenHandler.SetTargetAlpha(0.0f, 0.25f);
		}
		
		// Shoot is called on every tap, including the one that leaves the title.
		bullet.Shoot();
	}
	
	public void ShowGameOver(){
		// Leaving STATE_PLAYING stops the collision checks in FixedUpdate.
		state = STATE_GAME_OVER;
		MainThread.GetInstance().RecordBestScore(gameType, score);
		
		gameOverPanel.Show(gameType);
		
	}
	
	
	// ======================================================================= //
	// ----------------------    GAME  LOGIC    ---------------------------- //
	// ======================================================================= //	
	
	public void CheckTargets(){
	
		// No collisions are tested while bullet.IsReady() is true.
		if(bullet.IsReady()){
			return;
		}
		
		// Iterates from the end, so removing the hit target keeps the earlier indices valid; the
		// break ends the check at the first hit, so at most one target is hit per check.
		for(int i = targets.Count - 1; i > -1; i--){
			Target target = targets[i];
			if(bullet.CheckIfCollides(target)){
				
				targets.Remove(target);
				
				// Star dogs also pay a coin amount drawn from Randomize(1, 3), which AddCoins
				// saves at once, and count toward quest 2.
				if(target.IsStarDog()){
					int randCoins = MathLibrary.Randomize(1, 3);
					mainThread.AddCoins(randCoins);
					mainThread.AddQuestStarDog(1);
					RefreshCoins();
					DropCoins(target.gameObject, randCoins);
				}
				
				int points = bullet.GetPoints(target);
				
				// A GetPoints result above 1 counts as perfect. Either way a star dog adds 2: a
				// result of 3 on a star dog gives 5 points and shows Perfect! +5.
				if(points > 1){
					if(target.IsStarDog()){
						points += 2;
					}
					
					mainThread.AddQuestPerfectHit(1);
					DropItem(bullet.gameObject, null ,"Perfect!\n+"+points);
				}
				else{
				
					if(target.IsStarDog()){
						points += 2;
					}
					
					mainThread.AddQuestHit(1);
					DropItem(bullet.gameObject, null ,"+"+points);
				}
				
				target.Hit();
				bullet.Explode();
				score += points;
				scoreText.text = ""+score;
				
				// Quest 3 gets this hit's points, and quest 4 gets the running game score.
				mainThread.AddQuestScore(points);
				mainThread.AddQuestHighScore(score);
				
				RefreshQuests();
				break;
			}
		}
		
		// When a hit empties the list, the next target spawns within the same check.
		if(targets.Count < 1){
			Spawn();
		}
	}
	
	public void RefreshCoins(){
		totalCoinsText.text = ""+MainThread.GetInstance().GetCoins();
	}
	
	public void DropCoins(GameObject target, int coins){
	
		AssetManager.PlayBuySFX();
	
		// Coins come from a pool; if it runs dry the loop stops, so fewer coins may fly than were
		// added to the total.
		for(int i = 0; i < coins; i++){
			CoinScript coin = CoinScript.GetInstance();
			
			if(coin == null)
				return;
			
			// Parenting to the source's parent puts the coin in the same space as the
			// localPosition passed to Init.
			coin.gameObject.transform.SetParent(target.transform.parent.transform);
			coin.Init(target.transform.localPosition.x, target.transform.localPosition.y);
		}
	}
	
	public void DropItem(GameObject target, Sprite icon, string text){
		ItemDropScript itemDrop = ItemDropScript.GetInstance();
		
		if(itemDrop == null)
			return;
			
			itemDrop.gameObject.transform.SetParent(target.transform.parent.transform);
			// The label is offset by Randomize(-60, 60) horizontally and Randomize(-30, 30)
			// vertically, so repeated drops don't land on the same spot.
			itemDrop.Init(target.transform.localPosition.x + MathLibrary.Randomize(-60, 60), target.transform.localPosition.y + MathLibrary.Randomize(-30, 30), icon, text);
	}
	
	private void Spawn(){
		
		spawnCounter++;
		
		Target target = Target.GetInstance();
		target.gameObject.SetActive(true);
		target.transform.SetParent(gameObject.transform);
		targets.Add(target);
		
		// Only the first target of a game stands still. All later ones swing from side to side.
		if(spawnCounter == 1){
			target.Init(Target.MOVEMENT_START);
		}
		else{
			target.Init(Target.MOVEMENT_LINE);
		}
		
		target.Spawn();
		
		// Dogs rotate through enabledDogs. With [1, 2, 3] and spawnRand 1, spawns 1, 2 and 3 get
		// dogs 3, 1 and 2.
		int dogType = enabledDogs[(spawnCounter + spawnRand) % enabledDogs.Count];
		
		DogDB dogDB = MainThread.GetInstance().GetDogDB();
		DogData dogData = dogDB.GetDogData(dogType);
		
		bool bStarDog = false;
		// The two rules combine. Spawns 3, 8, 13, 18 and 23 are always star dogs, and of the rest,
		// spawns 7, 11, 15, 19 and 27 follow the random roll.
		if(spawnCounter % 5 == 3){ // On 3, 8, 13
			bStarDog = true;
		}
		else if(spawnCounter % 4 == 3){
			bStarDog = (MathLibrary.Randomize(1, 100) < 50); // On 3, 7, 11 half of the time
		}
		
		target.SetData(DogDB.GetDogFace(dogType), dogData, bStarDog);
	}
	
	public void ShowTitle(){
		gameOverPanel.Hide();
	
		// Target.Cleanup runs before the list is cleared, and Reset then spawns a fresh first
		// target.
		Target.Cleanup();
		targets.Clear();
		
		state = STATE_TITLE;
		
		Reset();
		
		// Saving here stores the best scores and quest progress, which change during play without
		// being saved.
		MainThread.GetInstance().SaveData();
	}
	
	 public void ShowStore()
    {
        storePanel.Show();
        // Deactivating the stage pauses its FixedUpdate, so no collision checks run while the
        // store is open.
        gameObject.SetActive(false);
    }
	
	public void SetTheme(int themeID){
		bg.sprite = DogDB.GetThemeFace(themeID);
	}
	
	public void RefreshQuests(){
		questCounterText.text = mainThread.GetQuestProgress()+"/"+mainThread.GetQuestMax();
		
		// A finished quest shows the notice icon and the waving flag until it is claimed in
		// QuestPopup.
		if(mainThread.GetQuestProgress() >= mainThread.GetQuestMax()){
			questNoticeIcon.SetActive(true);
			questFlagAnimator.Play("FlagWaving");
		}
		else{
			questNoticeIcon.SetActive(false);
			questFlagAnimator.Play("FlagIdle");
		}
	}
	
    public void OnRate(){
    	
		// GameOverPanel.OnRate plays the click sound before calling this.
		Application.OpenURL("market://details?id=com.example.kissthepuppy");
		
	}
	
	public void OnMoreGames(){
		AssetManager.PlayClickSFX();
		
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
	
	public void OnPrivacy(){
		AssetManager.PlayClickSFX();

		Application.OpenURL("http://studio.example/privacy");
	}
	
	public void OnCredits(){
		AssetManager.PlayClickSFX();

		Application.OpenURL("http://studio.example/creditskissthepuppy");
	}
	
	public void OnToggleSound(){
		
		GameDataScript gameData = GameDataScript.GetInstance();
		gameData.SetBGMEnabled(!GameDataScript.BGM_ENABLED);
		// SFX follows the new music setting, so one toggle turns both on or off together.
		gameData.SetSFXEnabled(GameDataScript.BGM_ENABLED);

		AssetManager.PlayClickAltSFX();
		
		if(GameDataScript.BGM_ENABLED){
			BGMManager.GetInstance().Play();
			soundSettingText.text = "Sounds: ON";
		}
		else{
			BGMManager.GetInstance().Stop();
			soundSettingText.text = "Sounds: OFF";
		}
	}

}
