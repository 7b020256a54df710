/*
 * Keeps sprites, prefabs and audio clips assigned in the Unity inspector on one object that
 * survives scene loads, and exposes them through a static instance. Awake keeps the first
 * AssetManager as that instance and destroys any later copy, so GetInstance returns the first one
 * and returns null before any Awake has run. The static Play helpers pass one of these clips to
 * GameDataScript's PlaySFX, so they need both singletons to exist.
 */
using UnityEngine;

public class AssetManager : MonoBehaviour {

    // Conan(Dog) assets
    public Sprite dog1;
    public Sprite dog2;
    public Sprite dog3;
    public Sprite dog4;
    public Sprite dog5;
    public Sprite dog6;
    public Sprite dog7;
    public Sprite dog8;
    public Sprite dog9;
    public Sprite dog10;
    public Sprite dog11;
    public Sprite dog12;
    public Sprite dog13;
    public Sprite dog14;
    public Sprite dog15;
    public Sprite dog16;
    public Sprite dog17;
    public Sprite dog18;
    public Sprite dog19;
    public Sprite dog20;
    public Sprite dog21;
    public Sprite dog22;

    // Golden(Kiss) assets
    public Sprite kiss1;
    public Sprite kiss2;
    public Sprite kiss3;
    public Sprite kiss4;
    public Sprite kiss5;
    public Sprite kiss6;
    public Sprite kiss7;
    public Sprite kiss8;
    public Sprite kiss9;
    public Sprite kiss10;
    public Sprite kiss11;
    public Sprite kiss12;

    // Theme 
    public Sprite theme1; // hardwood
    public Sprite theme2; // granite
    public Sprite theme3; // soccer
    public Sprite theme4; // cobblestone
    public Sprite theme5; // alert
    public Sprite theme6; // aquatic
    
    // Special items
    public Sprite coin;

    // Prefabs
    public CoinScript coinPrefab;
    public BasicConfirmPopupScript basicConfirmPopupPrefab;
    public BasicPopupScript basicPopupPrefab;
    public Target targetPrefab;
    public BuyDogButton buyDogButtonPrefab;
    public BuyKissButton buyKissButtonPrefab;
    public BuyThemeButton buyThemeButtonPrefab;
    public ItemDropScript itemDropPrefab;

	// SFX
	public AudioClip sfxBuy;
	public AudioClip sfxButtonClick;
    public AudioClip sfxButtonClickAlt;
	public AudioClip sfxShoot;
	
    // Static instance    
    private static AssetManager INSTANCE;

    /// <summary>
    /// A duplicate destroys its whole GameObject, not just this component, so anything else
    /// attached to a later scene's copy is removed as well.
    /// </summary>
    void Awake() {
        if (INSTANCE == null) {
            INSTANCE = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Callers that run before the first Awake get null here.
    /// </summary>
    public static AssetManager GetInstance() {
        return INSTANCE;
    }
	
	/// <summary>
	/// If either GetInstance returns null, this line throws a NullReferenceException; the same
	/// holds for every Play helper below.
	/// </summary>
	public static void PlayClickSFX() {
		GameDataScript.GetInstance().PlaySFX(GetInstance().sfxButtonClick);
	}

    public static void PlayClickAltSFX()
    {
        GameDataScript.GetInstance().PlaySFX(GetInstance().sfxButtonClickAlt);
    }

    public static void PlayShootSFX()
    {
		GameDataScript.GetInstance().PlaySFX(GetInstance().sfxShoot);
	}

    public static void PlayBuySFX() {
        GameDataScript.GetInstance().PlaySFX(GetInstance().sfxBuy);
    }
}
