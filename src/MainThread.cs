/*
 * Holds the player's persistent state: coins, chosen kiss and theme, best scores per game type,
 * unlocked and enabled dogs, unlocked kisses and the current quest. One instance survives scene
 * loads and is reached through GetInstance. Start loads the values from GameDataScript, and
 * SaveData writes them all back as strings and JSON objects under short keys. Only AddCoins saves
 * by itself, so other changes persist only when a caller runs SaveData. The quest section cycles
 * through five quest kinds, each with a random target and a fixed coin reward, and the AddQuest
 * methods credit progress only to the active kind.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MainThread : MonoBehaviour {

	// ======================================================================= //
	// ---------------------------    CONSTANTS     -------------------------- //
	// ======================================================================= //

	public const int TOTAL_QUESTS = 5;
	
	/// <summary>
	/// Set by the first instance's Awake; GetInstance returns null until then.
	/// </summary>
	public static MainThread INSTANCE;
	
	// ======================================================================= //
	// ----------------------------    PUBLIC     ---------------------------- //
	// ======================================================================= //

	public BGMManager bgmManager;
	
	// ======================================================================= //
	// ---------------------------    PRIVATE    ---------------------------- //
	// ======================================================================= //	
		
	private int coins = 0, kissID = 1, themeID = 1, questID = 0, questProgress = 0, questMax = 15;
	/// <summary>
	/// Keyed by game type; a score is stored only when it beats the previous best.
	/// </summary>
	private Dictionary<int, int> bestScores = new Dictionary<int, int>();
	
	// 1 = ON, 0 = OFF
	private Dictionary<int, int> unlockedDogs = new Dictionary<int, int>();
	/// <summary>
	/// Same layout as unlockedDogs: a key that is present means the kiss is unlocked.
	/// </summary>
	private Dictionary<int, int> unlockedKisses = new Dictionary<int, int>();
	
	private DogDB dogDB = new DogDB();
	private bool bInitialized;
	
	private VideoAdHandler videoAdHandler;

	// ======================================================================= //
	// ------------------------  INITIALIZATION  ----------------------------- //
	// ======================================================================= //
	
	public void Awake(){
		// A second copy, such as one created when its scene loads again, destroys itself, so
		// INSTANCE and its data stay single.
		if(INSTANCE != null){
			Destroy(gameObject);
			return;
		}
		
		INSTANCE = this;
		DontDestroyOnLoad(gameObject);
	}   
    
    public void Start(){
    	Initialize();
    }
    
    public void Initialize(){
    	bInitialized = true;
    	LoadData();
		
		if(GameDataScript.BGM_ENABLED)
			bgmManager.Play();
		
		// GetVideoAdHandler returns null until this line has run.
		videoAdHandler = new VideoAdHandler();
    }
    
    private void LoadData(){
		GameDataScript gameData = GameDataScript.GetInstance();
		
    	// A key missing from storage leaves the field at its default; a stored value that is not
    	// an integer makes int.Parse throw and stops the loading.
    	string dataStr = gameData.GetPData("c");	if(dataStr != null) coins = int.Parse(dataStr);
    	dataStr = gameData.GetPData("k");			if(dataStr != null) kissID = int.Parse(dataStr);
    	dataStr = gameData.GetPData("t");			if(dataStr != null) themeID = int.Parse(dataStr);
		dataStr = gameData.GetPData("qid");			if(dataStr != null) questID = int.Parse(dataStr);
		dataStr = gameData.GetPData("qp");			if(dataStr != null) questProgress = int.Parse(dataStr);
		dataStr = gameData.GetPData("qm");			if(dataStr != null) questMax = int.Parse(dataStr);
		// Best scores are stored as a JSON object that maps the game type, as a string, to its
		// score, which AsInt reads back.
		dataStr = gameData.GetPData("bs");
    	
    	if(dataStr != null){
    		// Clearing first keeps a repeated LoadData from throwing on Add with keys that already
    		// exist.
    		bestScores.Clear();
    		var data = JSONNode.Parse(dataStr).AsObject;
		    	
			foreach (KeyValuePair<string, JSONNode> node in data){
				bestScores.Add(int.Parse(node.Key), node.Value.AsInt);
			}
    	}    
		
		dataStr = gameData.GetPData("du");
    	if(dataStr != null){
    		unlockedDogs.Clear();
    		var data = JSONNode.Parse(dataStr).AsObject;
		    	
			foreach (KeyValuePair<string, JSONNode> node in data){
			
				unlockedDogs.Add(int.Parse(node.Key), node.Value.AsInt);
			}
    	}
    	// With no saved dogs, dogs 1, 2 and 3 start out unlocked and enabled.
    	if(unlockedDogs.Count < 1){
    		unlockedDogs.Add(1,1);
    		unlockedDogs.Add(2,1);
    		unlockedDogs.Add(3,1);
    	}
    	
    	dataStr = gameData.GetPData("ku");
    	if(dataStr != null){
    		unlockedKisses.Clear();
    		var data = JSONNode.Parse(dataStr).AsObject;
		    	
			foreach (KeyValuePair<string, JSONNode> node in data){
				unlockedKisses.Add(int.Parse(node.Key), node.Value.AsInt);
			}
    	}
    	// With no saved kisses, kiss 1 starts out unlocked.
    	if(unlockedKisses.Count < 1){
    		unlockedKisses.Add(1,1);
    	}
    }
    
    public void SaveData(){
    	GameDataScript gameData = GameDataScript.GetInstance();
    	gameData.SetPData("c", ""+coins);
    	gameData.SetPData("k", ""+kissID);
    	gameData.SetPData("t", ""+themeID);
		gameData.SetPData("qid", ""+questID);	
		gameData.SetPData("qp", ""+questProgress);
		gameData.SetPData("qm", ""+questMax);
    	
    	JSONClass bestScoresData = new JSONClass();
    	foreach(KeyValuePair<int, int> pair in bestScores) {
        	// Values are written as JSON strings, which the AsInt reads in LoadData turn back into
        	// numbers.
        	bestScoresData[""+pair.Key] = ""+pair.Value;
    	}
    	gameData.SetPData("bs", bestScoresData.ToString());
    	
    	JSONClass unlockedDogsData = new JSONClass();
    	foreach(KeyValuePair<int, int> pair in unlockedDogs) {
        	unlockedDogsData[""+pair.Key] = ""+pair.Value;
    	}
    	gameData.SetPData("du", unlockedDogsData.ToString());

    	JSONClass kissesData = new JSONClass();
    	foreach(KeyValuePair<int, int> pair in unlockedKisses) {
        	kissesData[""+pair.Key] = ""+pair.Value;
    	}
    	gameData.SetPData("ku", kissesData.ToString());

    	gameData.Save();
    }
    
    public void AddCoins(int coins){
    	// The field and the parameter share a name, so this.coins is the stored total. Saving on
    	// every change keeps a coin reward even if the game closes before the next SaveData.
    	this.coins += coins;
    	GetInstance().SaveData();
    }
    
    public int GetCoins(){
    	return coins;
    }
    
    /** Input: GameType, score*/
    public void RecordBestScore(int gameType, int score){
    	
    	int prevScore = 0;
    	if(bestScores.ContainsKey(gameType)){
    		prevScore = bestScores[gameType];
    	}
    	
    	// Only a strictly higher score replaces the old one. With no entry yet, a score of 0
    	// stores nothing, and GetBestScore still returns 0.
    	if(prevScore < score){
    		bestScores[gameType] = score;
    	}
    }

	/** Input: GameType*/
    public int GetBestScore(int gameType){
    	// Game types that were never played report 0.
    	if(!bestScores.ContainsKey(gameType)){
    		return 0;
    	}
    	
    	return bestScores[gameType];
    }
    
    // ======================================================================= //
	// --------------------------- SINGLETON ----------------------------- //
	// ======================================================================= //	
		
	public static MainThread GetInstance(){
		return INSTANCE;
	}
	
	// ======================================================================= //
	// ---------------------------  DOG DB  ---------------------------------- //
	// ======================================================================= //	
	
	public DogDB GetDogDB(){
		return dogDB;
	}
    
    // ======================================================================= //
	// ---------------------------  DOGS  ---------------------------------- //
	// ======================================================================= //	
    
    public bool IsDogUnlocked(int dogID){
		// Presence alone means unlocked, whether the stored flag is 1 or 0.
		return unlockedDogs.ContainsKey(dogID);
    }
    
    public void UnlockDog(int dogID){
    	if(unlockedDogs.ContainsKey(dogID)){
    		return;
    	}
    	
    	// New dogs start out enabled.
    	unlockedDogs.Add(dogID, 1);
    }
    
    public bool IsDogEnabled(int dogID){
    	if(!unlockedDogs.ContainsKey(dogID)){
    		return false;
    	}
    	
    	return (unlockedDogs[dogID] == 1);
    }
    
    public void SetIsDogEnabled(int dogID, bool bEnabled){
    	// A locked dog can't be enabled or disabled; the call is ignored.
    	if(!unlockedDogs.ContainsKey(dogID)){
    		return;
    	}
    	
    	if(bEnabled){
    		unlockedDogs[dogID] = 1;
    	}
    	else{
    		unlockedDogs[dogID] = 0;
    	}
    }
    
    // ======================================================================= //
	// ---------------------------  KISSES  ---------------------------------- //
	// ======================================================================= //	
    
    public bool IsKissUnlocked(int kissID){
		return unlockedKisses.ContainsKey(kissID);
    }
    
    public void UnlockKiss(int kissID){
    	if(unlockedKisses.ContainsKey(kissID)){
    		return;
    	}
    	
    	unlockedKisses.Add(kissID, 1);
    }
    
    public void SetCurrentKissID(int kissID){
    	this.kissID = kissID;
    }
    
    public int GetCurrentKissID(){
    	return kissID;
    }
    
    // ======================================================================= //
	// ---------------------------  THEMES  ---------------------------------- //
	// ======================================================================= //	
  
    public void SetThemeID(int themeID){
    	this.themeID = themeID;
    }
    
    public int GetThemeID(){
    	return themeID;
    }

    public Dictionary<int, int> GetDogsUnlocked(){
    	// Returns the live dictionary, so a caller that changes it changes the saved state.
    	return unlockedDogs;
    }
    
    public VideoAdHandler GetVideoAdHandler(){
    	return videoAdHandler;
    }
    
    // ======================================================================= //
	// ---------------------------  QUESTS  ---------------------------------- //
	// ======================================================================= //	
    
    public void UpdateQuestID(){
    	// Quests cycle 0, 1, 2, 3, 4 and back to 0; from 4, (4+1)%5 gives 0. Progress restarts,
    	// and a new random target is drawn for the new kind.
    	questID = (questID+1)%TOTAL_QUESTS;
    	questProgress = 0;
    	
    	switch(questID){
    		// The default branch covers quest 0, the puppy-kiss count.
    		default:	questMax = MathLibrary.Randomize(15, 25);	break;
    		case 1:	questMax = MathLibrary.Randomize(10, 16);	break;
    		case 2:	questMax = MathLibrary.Randomize(5, 10);	break;
    		case 3: questMax = MathLibrary.Randomize(100, 125);	break;
    		case 4: questMax = MathLibrary.Randomize(12, 35);	break;
    	}
    }
    
    public string GetQuestDesc(){
    	switch(questID){
    		// Each case matches the target range chosen in UpdateQuestID and the reward in
    		// GetQuestReward for the same questID.
    		default:	return "Kiss "+questMax+" Puppies";
    		case 1:		return "Get "+questMax+" Perfect Kisses";
    		case 2:		return "Kiss "+questMax+" Star Dogs";
    		case 3:		return "Score "+questMax+" Points";
    		case 4:		return "Score "+questMax+" In One Game";	
    	}
    }
    
    public int GetQuestReward(){
    	switch(questID){
    		default:	return 30;
    		case 1:		return 35;
    		case 2:		return 25;
    		case 3:		return 50;
    		case 4:		return 40;
    	}
    }

	public int GetQuestID(){
		return questID;
	}
	
	public int GetQuestProgress(){
		return questProgress;
	}

	public void AddQuestProgress(int value){
		questProgress += value;
		
		// Progress is capped at the target, so with a target of 15 the counter never reads past
		// 15/15.
		if(questProgress > questMax)
			questProgress = questMax;
	}
	
	public int GetQuestMax(){
		return questMax;
	}
	
	public void AddQuestHit(int hits){
		// Counts only toward quest 0.
		if(questID != 0)
			return;
	
		AddQuestProgress(hits);
	}
	
	public void AddQuestPerfectHit(int hits){
		// Quest 0 counts perfect hits too, because ShootStage reports each hit through either this
		// method or AddQuestHit, never both; quest 1 counts only perfect hits.
		if(questID != 0 && questID != 1)
			return;
	
		AddQuestProgress(hits);
	}
	
	public void AddQuestStarDog(int hits){
		if(questID != 2)
			return;
	
		AddQuestProgress(hits);
	}
	
	/// <summary>
	/// Quest 3 adds each hit's points, so its progress is a running total across games.
	/// </summary>
	public void AddQuestScore(int score){
		if(questID != 3)
			return;
	
		AddQuestProgress(score);
	}
	
	public void AddQuestHighScore(int score){
		if(questID != 4)
			return;
	
		// Quest 4 keeps the highest in-game score seen, not a sum. A game that reaches 12 and a
		// later one that reaches 9 leave progress at 12.
		if(questProgress < score)
			questProgress = score;
			
		if(questProgress > questMax)
			questProgress = questMax;
	}
}
