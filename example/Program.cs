// The host example: it does Unity's part for the game scripts and no more. It builds the scenes
// and prefabs that Unity would load from the project's scene files (blank placeholder art named
// after each field), loads scene 0, and reads commands from standard input until it ends:
//   wait S          advance the game S seconds
//   tap NAME [N]    press the Button of the N-th active object named NAME, then run one frame
//   look            print the screen: objects with a Text, a sprite or a Button, then GUI labels
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Reads commands until standard input ends. A blank line is skipped. A line that matches no
    /// form, such as wait with no time or with two, is echoed back as unknown.
    /// </summary>
    public static void Main()
    {
        // Scenes are numbered in the order Register adds them, so this must come first: scene 0 is
        // then LoadingScene, and without it LoadScene(0) would index an empty list and throw.
        Scenes.Register();
        // Loading wakes the scene's scripts but runs no frame, so Start, Update and OnGUI first
        // run on the first wait or tap.
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // The time is read with the invariant culture, so 0.5 means half a second in any
            // locale. A time or count that is not a number makes Parse throw and ends the program.
            // A tap without a count means the first match.
            if (words[0] == "wait" && words.Length == 2) Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "tap" && words.Length >= 2) Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
            else if (words[0] == "look") Look();
            else Console.WriteLine("unknown command: " + line);
        }
    }

    /// <summary>
    /// Time passes only in whole frames of Engine.FRAME seconds: wait 1 runs 50 frames, wait 0.005
    /// rounds to 0 and runs none, and a negative time runs none.
    /// </summary>
    static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / Engine.FRAME); i > 0; i--) Engine.Frame();
    }

    /// <summary>
    /// Presses the n-th active object named name, counting from 1 in hierarchy order, so N picks
    /// between objects that share a name.
    /// </summary>
    static void Tap(string name, int n)
    {
        // A missing object and an object without a Button both leave null here and get the same
        // message.
        Button button = Engine.Find(name, n)?.GetComponent<Button>();
        if (button == null)
        {
            Console.WriteLine("no active button: " + name + " " + n);
            return;
        }
        // The listeners run at once, outside any frame. The one frame after it lets Start, Update,
        // due Invoke calls, coroutines and OnGUI react, so every tap also advances the game by
        // 0.02 seconds.
        button.onClick.Invoke();
        Engine.Frame();
    }

    /// <summary>
    /// Lists active objects in hierarchy order, indented two spaces per level. An object with no
    /// Button, Text or sprite is not printed, yet its children keep their real depth, so the indent
    /// can jump by more than one level.
    /// </summary>
    static void Look()
    {
        Console.WriteLine("screen:");
        foreach (var (obj, depth) in Engine.Walk())
        {
            if (!obj.activeInHierarchy) continue;
            Text text = obj.GetComponent<Text>();
            Image image = obj.GetComponent<Image>();
            string line = obj.GetComponent<Button>() != null ? " (button)" : "";
            // A Text wins over an Image, and newlines are written as \n so each object stays on
            // one output line. A button whose Text sits in a child prints as (button) alone.
            if (text != null) line += ": " + text.text.Replace("\n", "\\n");
            else if (image != null && image.sprite != null) line += ": [" + image.sprite.name + "]";
            if (line != "") Console.WriteLine(new string(' ', 2 * depth) + obj.name + line);
        }
        // The labels come from the last frame run; Look runs none itself, so before the first wait
        // or tap this list is empty.
        foreach (string label in Engine.labels) Console.WriteLine("label: " + label);
    }
}

/// <summary>The game's two scenes and its prefabs, as the project's scene files would hold them.</summary>
public static class Scenes
{
    /// <summary>
    /// LoadingScene, added first, is the index 0 that Main loads; MainScene becomes 1, and either
    /// can also be loaded by name.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("LoadingScene", LoadingScene);
        Engine.AddScene("MainScene", MainScene);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var obj = new GameObject(name);
        if (parent != null) obj.transform.SetParent(parent.transform);
        return obj;
    }

    static T Add<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Gives obj a Button whose click runs handler, and returns obj itself so the call can be
    /// nested as the parent of a label or chained with AddComponent.
    /// </summary>
    static GameObject Tap(GameObject obj, UnityAction handler)
    {
        obj.AddComponent<Button>().onClick.AddPersistentListener(handler);
        return obj;
    }

    /// <summary>
    /// The blank sprite is named for Look, which prints it in brackets, for example Logo: [logo].
    /// </summary>
    static Image Picture(string name, GameObject parent, string sprite)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = new Sprite { name = sprite };
        return image;
    }

    /// <summary>
    /// Engine.LoadScene holds every Awake until this builder returns, so each reference set below
    /// is in place before any script wakes, whatever the order of the lines.
    /// </summary>
    static void LoadingScene()
    {
        AssetManager assets = Make("AssetManager").AddComponent<AssetManager>();
        // Every public Sprite and AudioClip field gets a blank asset named after the field, so
        // Look shows which field an image came from. Fields of other types are left as they are.
        foreach (FieldInfo field in typeof(AssetManager).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) field.SetValue(assets, new Sprite { name = field.Name });
            if (field.FieldType == typeof(AudioClip)) field.SetValue(assets, new AudioClip { name = field.Name });
        }
        // The prefabs come after the loop because CoinPrefab copies assets.coin, which would still
        // be unset before it.
        assets.coinPrefab = CoinPrefab(assets);
        assets.targetPrefab = TargetPrefab();
        assets.buyDogButtonPrefab = BuyDogButtonPrefab();
        assets.buyKissButtonPrefab = BuyKissButtonPrefab();
        assets.buyThemeButtonPrefab = BuyThemeButtonPrefab();
        assets.itemDropPrefab = ItemDropPrefab();
        assets.basicPopupPrefab = BasicPopupPrefab();
        assets.basicConfirmPopupPrefab = BasicConfirmPopupPrefab();

        GameDataScript gameData = Make("GameDataScript").AddComponent<GameDataScript>();
        gameData.fxAudioSource = gameData.gameObject.AddComponent<AudioSource>();

        BGMManager bgmManager = Make("BGMManager").AddComponent<BGMManager>();
        bgmManager.source = bgmManager.gameObject.AddComponent<AudioSource>();
        bgmManager.source.clip = new AudioClip { name = "music" };

        Make("MainThread").AddComponent<MainThread>().bgmManager = bgmManager;
        Make("LoadingSceneScript").AddComponent<LoadingSceneScript>();
    }

    /// <summary>
    /// Engine.Prefab deactivates the coin and takes it out of the scene, so it is neither printed
    /// nor run and serves only as the original that copies are cloned from.
    /// </summary>
    static CoinScript CoinPrefab(AssetManager assets)
    {
        GameObject coin = Make("Coin");
        coin.AddComponent<Image>().sprite = assets.coin;
        return Engine.Prefab(coin.AddComponent<CoinScript>());
    }

    /// <summary>
    /// References inside the tree, such as dogFace, the eyes and each resizer's parentResizer,
    /// point at the copy's own objects once Engine.Clone makes an instance, since Clone maps them
    /// to their counterparts.
    /// </summary>
    static Target TargetPrefab()
    {
        GameObject obj = Make("Target");
        Target target = obj.AddComponent<Target>();
        ParticleResizerParent resizerParent = obj.AddComponent<ParticleResizerParent>();
        target.animator = obj.AddComponent<Animator>();
        target.dogFace = Add<Image>("DogFace", obj);
        target.leftEye = Make("LeftEye", target.dogFace.gameObject);
        target.rightEye = Make("RightEye", target.dogFace.gameObject);
        target.mouth = Make("Mouth", target.dogFace.gameObject);
        target.shades = Picture("Shades", target.dogFace.gameObject, "shades").gameObject;
        target.particles = Particles("Particles", obj, resizerParent);
        target.angelParticles = Particles("AngelParticles", obj, resizerParent);
        return Engine.Prefab(target);
    }

    static ParticleSystem Particles(string name, GameObject parent, ParticleResizerParent resizerParent)
    {
        ParticleSystem particles = Add<ParticleSystem>(name, parent);
        particles.gameObject.AddComponent<ParticleResizer>().parentResizer = resizerParent;
        return particles;
    }

    static BuyDogButton BuyDogButtonPrefab()
    {
        GameObject obj = Make("BuyDogButton");
        BuyDogButton button = obj.AddComponent<BuyDogButton>();
        // The Button sits on the same object as the script it calls, so an active copy is tapped
        // by its root's cloned name: tap BuyDogButton(Clone) 2 presses the second one.
        Tap(obj, button.OnTap);
        button.buttonShadow = Add<Image>("ButtonShadow", obj);
        button.buttonFace = Add<Image>("ButtonFace", obj);
        button.dogFace = Add<Image>("DogFace", obj);
        button.dogFaceCanvasGroup = button.dogFace.gameObject.AddComponent<CanvasGroup>();
        button.leftEye = Make("LeftEye", button.dogFace.gameObject);
        button.rightEye = Make("RightEye", button.dogFace.gameObject);
        button.mouth = Make("Mouth", button.dogFace.gameObject);
        button.watermarkDog = Add<Image>("WatermarkDog", obj);
        return Engine.Prefab(button);
    }

    static BuyKissButton BuyKissButtonPrefab()
    {
        GameObject obj = Make("BuyKissButton");
        BuyKissButton button = obj.AddComponent<BuyKissButton>();
        Tap(obj, button.OnTap);
        button.buttonShadow = Add<Image>("ButtonShadow", obj);
        button.buttonFace = Add<Image>("ButtonFace", obj);
        button.kissFace = Add<Image>("KissFace", obj);
        button.kissFaceCanvasGroup = button.kissFace.gameObject.AddComponent<CanvasGroup>();
        button.watermarkKiss = Add<Image>("WatermarkKiss", obj);
        return Engine.Prefab(button);
    }

    static BuyThemeButton BuyThemeButtonPrefab()
    {
        GameObject obj = Make("BuyThemeButton");
        BuyThemeButton button = obj.AddComponent<BuyThemeButton>();
        Tap(obj, button.OnTap);
        button.buttonShadow = Add<Image>("ButtonShadow", obj);
        button.buttonFace = Add<Image>("ButtonFace", obj);
        button.themeFace = Add<Image>("ThemeFace", obj);
        return Engine.Prefab(button);
    }

    static ItemDropScript ItemDropPrefab()
    {
        GameObject obj = Make("ItemDrop");
        ItemDropScript itemDrop = obj.AddComponent<ItemDropScript>();
        itemDrop.itemIcon = Add<Image>("ItemIcon", obj);
        itemDrop.itemText = Add<Text>("ItemText", obj);
        return Engine.Prefab(itemDrop);
    }

    static BasicPopupScript BasicPopupPrefab()
    {
        GameObject obj = Make("BasicPopup");
        BasicPopupScript popup = obj.AddComponent<BasicPopupScript>();
        popup.popupIcon = Add<Image>("PopupIcon", obj);
        popup.popupTitle = Add<Text>("PopupTitle", obj);
        popup.popupPortrait = Add<Image>("PopupPortrait", obj);
        popup.popupSubtitle = Add<Text>("PopupSubtitle", obj);
        popup.popupDesc = Add<Text>("PopupDesc", obj);
        Tap(Make("CloseButton", obj), popup.OnClose);
        popup.dontShowButton = Tap(Make("DontShowButton", obj), popup.OnDontShow);
        return Engine.Prefab(popup);
    }

    static BasicConfirmPopupScript BasicConfirmPopupPrefab()
    {
        GameObject obj = Make("BasicConfirmPopup");
        BasicConfirmPopupScript popup = obj.AddComponent<BasicConfirmPopupScript>();
        popup.popupIcon = Add<Image>("PopupIcon", obj);
        popup.popupTitle = Add<Text>("PopupTitle", obj);
        popup.popupPortrait = Add<Image>("PopupPortrait", obj);
        popup.popupSubtitle = Add<Text>("PopupSubtitle", obj);
        popup.popupDesc = Add<Text>("PopupDesc", obj);
        // Tap returns the button object, which becomes the parent of the label, so ConfirmText is
        // printed one level under ConfirmButton.
        popup.confirmButtonText = Add<Text>("ConfirmText", Tap(Make("ConfirmButton", obj), popup.OnConfirm));
        popup.declineButtonText = Add<Text>("DeclineText", Tap(Make("DeclineButton", obj), popup.OnDecline));
        popup.cancelButton = Tap(Make("CancelButton", obj), popup.OnCancel);
        popup.cancelButtonText = Add<Text>("CancelText", popup.cancelButton);
        return Engine.Prefab(popup);
    }

    /// <summary>
    /// Everything hangs under one Canvas root. The panels are made first so the stage, store and
    /// quest fields can point at one another before any script wakes.
    /// </summary>
    static void MainScene()
    {
        GameObject canvas = Make("Canvas");
        ShootStage stage = Add<ShootStage>("ShootStage", canvas);
        GameObject stageObj = stage.gameObject;
        GameOverPanel gameOver = Add<GameOverPanel>("GameOverPanel", canvas);
        StorePanel store = Add<StorePanel>("StorePanel", canvas);
        QuestPopup quests = Add<QuestPopup>("QuestPopup", canvas);
        // The quest popup starts inactive, so Look and tap ignore it and its scripts do not wake
        // at load.
        quests.gameObject.SetActive(false);
        Make("FPSDisplay", canvas).AddComponent<FPSDisplay>();

        stage.bg = Add<Image>("Background", stageObj);
        Tap(Make("TapArea", stageObj), stage.OnTap);
        stage.bullet = Add<Bullet>("Bullet", stageObj);
        stage.bullet.image = stage.bullet.gameObject.AddComponent<Image>();
        stage.bullet.animator = stage.bullet.gameObject.AddComponent<Animator>();
        stage.bullet.shootStage = stage;
        // Tap returns the object, so the StageButton goes on the same object as its Button, and
        // the stage keeps the StageButton, not the Button.
        stage.playButton = Tap(Make("PlayButton", stageObj), stage.OnTap).AddComponent<StageButton>();
        stage.shopButton = Tap(Make("ShopButton", stageObj), stage.ShowStore).AddComponent<StageButton>();
        stage.rateButton = Tap(Make("RateButton", stageObj), stage.OnRate).AddComponent<StageButton>();
        stage.modesButton = Add<StageButton>("ModesButton", stageObj);
        stage.modesButton.gameObject.AddComponent<Button>();
        // Show is wired to the inactive popup. Tap still reaches it, because only the button must
        // be active to be found.
        stage.questsButton = Tap(Make("QuestsButton", stageObj), quests.Show).AddComponent<StageButton>();
        stage.logo = Picture("Logo", stageObj, "logo").gameObject;
        stage.scoreText = Add<Text>("ScoreText", stageObj);
        stage.scoreText.font = new Font();
        stage.scoreText.gameObject.AddComponent<SetFontFilteringToPoint>();
        stage.questCounterText = Add<Text>("QuestCounterText", stageObj);
        stage.questNoticeIcon = Picture("QuestNoticeIcon", stageObj, "questNotice").gameObject;
        stage.questFlagAnimator = Add<Animator>("QuestFlag", stageObj);
        stage.totalCoinsText = Add<Text>("TotalCoinsText", stageObj);
        stage.gameOverPanel = gameOver;
        stage.storePanel = store;

        GameObject gameOverObj = gameOver.gameObject;
        gameOver.bestScoreText = Add<Text>("BestScoreText", gameOverObj);
        gameOver.againButton = Tap(Make("AgainButton", gameOverObj), gameOver.OnAgain);
        gameOver.leaderboardButton = Tap(Make("LeaderboardButton", gameOverObj), gameOver.OnShowQuests);
        gameOver.shareButton = Tap(Make("ShareButton", gameOverObj), gameOver.OnRate);
        gameOver.showAdButton = Tap(Make("ShowAdButton", gameOverObj), gameOver.OnShowAd);
        gameOver.shootStage = stage;
        gameOver.questPopup = quests;

        GameObject storeObj = store.gameObject;
        store.shootStage = stage;
        store.topBar = Add<Image>("TopBar", storeObj);
        store.coinCounterBg = Add<Image>("CoinCounterBg", storeObj);
        store.totalCoinsText = Add<Text>("TotalCoinsText", storeObj);
        store.buyDogsTab = Tap(Make("DogsTab", storeObj), store.ShowDogs).AddComponent<Image>();
        store.buyKissesTab = Tap(Make("KissesTab", storeObj), store.ShowKisses).AddComponent<Image>();
        store.buyThemesTab = Tap(Make("ThemesTab", storeObj), store.ShowThemes).AddComponent<Image>();
        store.buyDogsScrollRect = Add<ScrollRect>("DogsScroll", storeObj);
        store.buyDogsScrollCanvas = Make("DogsContent", store.buyDogsScrollRect.gameObject);
        store.buyKissesScrollRect = Add<ScrollRect>("KissesScroll", storeObj);
        store.buyKissesScrollCanvas = Make("KissesContent", store.buyKissesScrollRect.gameObject);
        store.buyThemesScrollRect = Add<ScrollRect>("ThemesScroll", storeObj);
        store.buyThemesScrollCanvas = Make("ThemesContent", store.buyThemesScrollRect.gameObject);
        // The sound button sits in the store but runs the stage's handler. Stage and store share
        // this one Text, so a change from either script shows on the same label.
        store.soundSettingText = Add<Text>("SoundText", Tap(Make("SoundButton", storeObj), stage.OnToggleSound));
        stage.soundSettingText = store.soundSettingText;
        Tap(Make("MoreGamesButton", storeObj), stage.OnMoreGames);
        Tap(Make("PrivacyButton", storeObj), stage.OnPrivacy);
        Tap(Make("CreditsButton", storeObj), stage.OnCredits);
        Tap(Make("BackButton", storeObj), store.OnBack);

        GameObject questsObj = quests.gameObject;
        quests.shootStage = stage;
        quests.questBox = Add<BulgeButton>("QuestBox", questsObj);
        quests.questBox.gameObject.AddComponent<Button>();
        quests.claimButton = Tap(Make("ClaimButton", questsObj), quests.OnClaim);
        quests.claimButtonCanvasGroup = quests.claimButton.AddComponent<CanvasGroup>();
        quests.skipButton = Tap(Make("SkipButton", questsObj), quests.OnSkip);
        quests.questDesc = Add<Text>("QuestDesc", questsObj);
        quests.questProgress = Add<Text>("QuestProgress", questsObj);
        quests.questReward = Add<Text>("QuestReward", questsObj);
        quests.questBar = Add<Image>("QuestBar", questsObj);
        // A BasicPopup copy's close button is also named CloseButton, since Engine.Clone renames
        // only the root, so tap CloseButton N chooses among the active ones in hierarchy order.
        Tap(Make("CloseButton", questsObj), quests.OnClose);
    }
}
