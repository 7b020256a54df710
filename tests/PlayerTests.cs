/*
 * Plays the built example as a separate dotnet process, one per call to Play, each in its own temp
 * working directory with its own playerprefs.json. Commands go in on standard input: wait a number
 * of seconds, tap a named button with an optional index, or look. The tests then read what the
 * game printed, such as screen dumps after each look, sound and music lines, opened URLs and ad
 * lines. Screens, Block and Coins cut that text into pieces to assert on, and saved progress is
 * read from the prefs file after the process has exited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>The game played as a player plays it: the built example in a child process.</summary>
public class PlayerTests
{
    /// <summary>
    /// The title screen is not up at 2.9 s but is up at 3.1 s, as the first test shows, so most
    /// runs begin with this wait.
    /// </summary>
    const string START = "wait 3.1\n";

    /// <summary>A fresh working directory, with saved progress written first when given.</summary>
    static string NewDir(string prefs = null)
    {
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        // Keys the tests rely on: c holds the coin count, bs a JSON text of best scores, and qid,
        // qp and qm the quest number, its progress and its goal.
        if (prefs != null) File.WriteAllText(Path.Combine(dir, "playerprefs.json"), prefs);
        return dir;
    }

    static string Play(string dir, string commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process game = Process.Start(start);
        // The commands are written all at once and the input is then closed, so the game reaches
        // end of input after the last command and exits.
        game.StandardInput.Write(commands);
        game.StandardInput.Close();
        // Output is read to the end before WaitForExit, so a full output pipe cannot stall the
        // child while the test waits for it.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        // A nonzero exit code, such as one from an unhandled exception, fails the test here.
        Assert.Equal(0, game.ExitCode);
        return output;
    }

    static string Saved(string dir) => File.ReadAllText(Path.Combine(dir, "playerprefs.json"));

    /// <summary>What each look printed, in order.</summary>
    static List<string> Screens(string output) => output.Split("screen:\n").Skip(1).ToList();

    /// <summary>
    /// Parses what follows ": " on the first TotalCoinsText line, and throws if the screen has
    /// none.
    /// </summary>
    static int Coins(string screen) => int.Parse(screen.Split('\n').First(l => l.Trim().StartsWith("TotalCoinsText:")).Split(": ")[1]);

    /// <summary>The lines of the n-th (from 1) object whose line is this, with its children.</summary>
    static string Block(string screen, string line, int n)
    {
        string[] lines = screen.Split('\n');
        // ElementAt(n - 1) makes n count from 1, and it throws when there are fewer matches than
        // n.
        int at = Enumerable.Range(0, lines.Length).Where(i => lines[i].Trim() == line).ElementAt(n - 1);
        // Depth is the count of leading whitespace, and the block grows while following lines are
        // indented deeper. For the lines "  A", "    B", "  C", the block of A is A and B,
        // stopping at C.
        int depth = lines[at].Length - lines[at].TrimStart().Length;
        var block = new StringBuilder(lines[at]);
        for (int i = at + 1; i < lines.Length && lines[i].Length - lines[i].TrimStart().Length > depth; i++) block.Append('\n').Append(lines[i]);
        return block.ToString();
    }

    /// <summary>Shoots every second until the round has surely ended, then taps the ad offer.</summary>
    static string Round(int shots = 30) => string.Concat(Enumerable.Repeat("tap TapArea\nwait 1\n", shots)) + "wait 1\ntap ShowAdButton\nlook\n";

    [Fact]
    public void StartLoadsProgressThenMainSceneAndPlaysMusic()
    {
        string dir = NewDir("{\"c\":\"42\"}");
        // Between these two looks the loading ends: at 2.9 s there is no coin text, and at 3.1 s
        // the title shows the 42 saved coins.
        string output = Play(dir, "wait 2.9\nlook\nwait 0.2\nlook\n");
        List<string> screens = Screens(output);
        Assert.StartsWith("music: play\nscreen:", output);
        Assert.DoesNotContain("TotalCoinsText", screens[0]);
        Assert.Contains("TotalCoinsText: 42", screens[1]);
        Assert.Contains("PlayButton (button)", screens[1]);
    }

    [Fact]
    public void ARoundScoresHitsStarDogsAndEndsOnAMiss()
    {
        // Each round takes 12 shots a second apart with a look after every shot, then taps Again.
        // Twenty rounds give many screens in which to search for a star dog.
        string rounds = string.Concat(Enumerable.Repeat(string.Concat(Enumerable.Repeat("tap TapArea\nwait 1\nlook\n", 12)) + "wait 1\ntap AgainButton\n", 20));
        string output = Play(NewDir(), START + "tap TapArea\nwait 0.5\nlook\n" + rounds);
        List<string> screens = Screens(output);
        // the first dog stands still in the middle: a perfect hit
        Assert.Contains("sound: sfxShoot", output);
        Assert.Contains("ScoreText: 2\n", screens[0]);
        // The expected ItemText holds a backslash followed by n, not a line break.
        Assert.Contains("ItemText: Perfect!\\n+2", screens[0]);
        Assert.Contains("QuestCounterText: 1/15", screens[0]);
        Assert.Matches("DogFace: \\[dog[123]\\]", screens[0]);
        Assert.Contains(screens, s => s.Contains("AgainButton (button)"));
        // a star dog wears shades, scores 2 more and drops 1-3 coins
        int star = screens.FindIndex(s => s.Contains("ItemText: +3") || s.Contains("ItemText: Perfect!\\n+4"));
        Assert.True(star > 0, "no star dog was hit in 20 rounds");
        Assert.Contains("Shades: [shades]", screens[star - 1]);
        Assert.Contains("Coin(Clone): [coin]", screens[star]);
        // The star > 0 check makes star - 1 a valid index; the look before the hit shows the
        // shades, and the coin gain between the two looks must be 1 to 3.
        Assert.InRange(Coins(screens[star]) - Coins(screens[star - 1]), 1, 3);
    }

    [Fact]
    public void GameOverShowsTheBestScoreAndAgainSaves()
    {
        // A saved best score of 1 under key 0, stored as a JSON text nested inside the prefs JSON.
        string dir = NewDir("{\"bs\":\"{\\\"0\\\":\\\"1\\\"}\"}");
        string output = Play(dir, START + Round() + "wait 1\ntap AgainButton\nlook\n");
        List<string> screens = Screens(output);
        Assert.Contains("AgainButton (button)", screens[0]);
        int best = int.Parse(screens[0].Split("BestScoreText: ")[1].Split('\n')[0]);
        // The first dog is a perfect hit worth 2, so the best must rise above the saved 1.
        Assert.True(best >= 2);
        Assert.Contains("PlayButton (button)", screens[1]);
        Assert.DoesNotContain("AgainButton", screens[1]);
        Assert.Contains("\"bs\":\"{\\u00220\\u0022:\\u0022" + best + "\\u0022}\"", Saved(dir));
    }

    [Fact]
    public void GameOverButtonsIgnoreTapsForOneAndAHalfSeconds()
    {
        // each shot misses or hits within 0.5 s, so Again is tapped 0.1 s after any game over
        string shots = string.Concat(Enumerable.Repeat("tap TapArea\nwait 0.6\ntap AgainButton\nlook\n", 30));
        List<string> screens = Screens(Play(NewDir(), START + shots));
        int over = screens.FindIndex(s => s.Contains("AgainButton (button)"));
        // Keeping over below 27 keeps over + 3 inside the 30 screens.
        Assert.True(over >= 0 && over < 27);
        // taps at 0.1 s, 0.8 s and 1.4 s after the game over are ignored, the one at 2 s is taken
        Assert.Contains("AgainButton (button)", screens[over + 2]);
        Assert.Contains("PlayButton (button)", screens[over + 3]);
    }

    [Fact]
    public void RewardedVideoFromTheThirdGameOverInRotation()
    {
        string dir = NewDir();
        string output = Play(dir, START + string.Concat(Enumerable.Repeat(Round() + "wait 1\ntap AgainButton\n", 15)));
        string[] lines = output.Split('\n');
        // Tapping a button that is not shown prints a no-active-button line, so rounds without the
        // ad offer are recorded as well.
        string[] ads = lines.Where(l => l.StartsWith("ad: ") || l.StartsWith("no active button: ShowAdButton")).ToArray();
        string unity = "ad: Unity Ads rewardedVideo", none = "no active button: ShowAdButton 1";
        // The offer comes on every third game over and plays a Unity Ads rewarded video; the
        // fifteenth entry is expected to be a Chartboost MainMenu ad.
        Assert.Equal(new[] { none, none, unity, none, none, unity, none, none, unity, none, none, unity, none, none, "ad: Chartboost MainMenu" }, ads);
        List<string> screens = Screens(output);
        // Screens 2, 5, 8, 11 and 14 are the looks after game overs 3, 6, 9, 12 and 15, and each
        // shows a reward of 25.
        Assert.All(new[] { 2, 5, 8, 11, 14 }, i => Assert.Contains("ItemText: +25", screens[i]));
        Assert.Contains("Coin(Clone): [coin]", screens[2]);
        // Five rewards of 25 give at least 125 saved coins.
        Assert.True(int.Parse(Saved(dir).Split("\"c\":\"")[1].Split('"')[0]) >= 125);
    }

    [Fact]
    public void QuestProgressClaimAndAtMostTwoSkips()
    {
        // Quest 0 stands at 14 of 15 with 10 coins, so a single hit completes it.
        string dir = NewDir("{\"c\":\"10\",\"qid\":\"0\",\"qp\":\"14\",\"qm\":\"15\"}");
        string commands = START + "look\ntap TapArea\nwait 0.5\nlook\n" + Round() + "wait 1\ntap AgainButton\nlook\n"
            + "tap QuestsButton\nwait 0.5\nlook\ntap ClaimButton\nlook\ntap SkipButton\nlook\ntap SkipButton\nlook\ntap CloseButton\nwait 1\nlook\n";
        string output = Play(dir, commands);
        List<string> s = Screens(output);
        Assert.Contains("QuestCounterText: 14/15", s[0]);
        Assert.DoesNotContain("QuestNoticeIcon", s[0]);
        // s[1] follows the first shot, s[2] ends the round, s[3] is the title after Again and s[4]
        // the quest panel. Then comes one look after each of claim, skip, skip and close.
        Assert.Contains("QuestCounterText: 15/15", s[1]);
        Assert.Contains("QuestNoticeIcon: [questNotice]", s[3]);
        Assert.Contains("QuestDesc: Kiss 15 Puppies", s[4]);
        Assert.Contains("QuestProgress: 15/15", s[4]);
        Assert.Contains("QuestReward: +30", s[4]);
        Assert.Contains("ClaimButton (button)", s[4]);
        // Claiming adds the reward of 30 to the coins.
        Assert.Equal(Coins(s[4]) + 30, Coins(s[5]));
        Assert.Contains("QuestDesc: Get ", s[5]);
        Assert.Contains("SkipButton (button)", s[5]);
        Assert.Contains("QuestDesc: Kiss ", s[6]);
        Assert.Contains("Star Dogs", s[6]);
        Assert.Contains("QuestDesc: Score ", s[7]);
        // After two skips the Skip button is gone, while the Claim button still shows.
        Assert.DoesNotContain("SkipButton", s[7]);
        Assert.Contains("ClaimButton (button)", s[7]);
        // The whole run prints exactly two ad lines, as many as the skips.
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("ad: ")));
        Assert.DoesNotContain("QuestDesc", s[8]);
        // Quest number 3 is saved: from 0, one claim and two skips.
        Assert.Contains("\"qid\":\"3\"", Saved(dir));
    }

    [Fact]
    public void BuyDogsForTwoHundredAndOnlyEnabledDogsAppear()
    {
        // 250 coins are enough for one dog at 200 but not for two.
        string dir = NewDir("{\"c\":\"250\"}");
        string output = Play(dir, START + "tap ShopButton\nlook\ntap BuyDogButton(Clone) 4\nlook\ntap BuyDogButton(Clone) 5\nlook\n"
            + "tap BuyDogButton(Clone) 1\ntap BuyDogButton(Clone) 2\ntap BuyDogButton(Clone) 3\ntap BackButton\nlook\n"
            + string.Concat(Enumerable.Repeat("tap TapArea\nwait 1\nlook\n", 6)));
        List<string> s = Screens(output);
        const string dog = "BuyDogButton(Clone) (button)";
        // Dogs 1 to 3 show their faces from the start, while dog 4 shows only a watermark.
        Assert.Contains("DogFace: [dog3]", Block(s[0], dog, 3));
        Assert.Contains("WatermarkDog: [dog4]", Block(s[0], dog, 4));
        Assert.DoesNotContain("DogFace", Block(s[0], dog, 4));
        Assert.Contains("DogFace: [dog4]", Block(s[1], dog, 4));
        // Buying dog 4 leaves 250 - 200 = 50 coins.
        Assert.Contains("TotalCoinsText: 50", s[1]);
        // too few coins: dog 5 stays locked and nothing is paid
        Assert.Contains("WatermarkDog: [dog5]", Block(s[2], dog, 5));
        Assert.Contains("TotalCoinsText: 50", s[2]);
        // s[1] runs on until the next look, so it ends with the sound of the refused tap on dog 5.
        Assert.EndsWith("sound: sfxButtonClickAlt\n", s[1]);
        // After dogs 1 to 3 are tapped, every later screen shows only dog 4's face.
        foreach (string screen in s.Skip(3)) Assert.Equal(new[] { "dog4" }, screen.Split("DogFace: [").Skip(1).Select(d => d.Split(']')[0]).Distinct());
        Assert.Contains("\\u00224\\u0022:\\u00221\\u0022", Saved(dir));
    }

    [Fact]
    public void BuyAndSelectKissesForTheBullet()
    {
        // The first visit buys kiss 2 with the 200 coins, leaving 0.
        string output = Play(NewDir("{\"c\":\"200\"}"), START + "tap ShopButton\ntap KissesTab\ntap BuyKissButton(Clone) 2\nlook\ntap BackButton\nlook\n"
            + "tap ShopButton\ntap KissesTab\ntap BuyKissButton(Clone) 1\ntap BuyKissButton(Clone) 3\nlook\ntap BackButton\nlook\n");
        List<string> s = Screens(output);
        Assert.Contains("TotalCoinsText: 0", s[0]);
        Assert.Contains("KissFace: [kiss2]", Block(s[0], "BuyKissButton(Clone) (button)", 2));
        Assert.Contains("Bullet: [kiss2]", s[1]);
        Assert.Contains("WatermarkKiss: [kiss3]", Block(s[2], "BuyKissButton(Clone) (button)", 3));
        // The tap on kiss 3 changes nothing; tapping kiss 1 makes it the bullet.
        Assert.Contains("Bullet: [kiss1]", s[3]);
    }

    [Fact]
    public void ThemesChangeTheBackgroundAndAreKept()
    {
        // Three runs share one directory, so the third shows the theme the second one chose.
        string dir = NewDir();
        Assert.Contains("Background: [theme1]", Play(dir, START + "look\n"));
        Assert.Contains("Background: [theme3]", Play(dir, START + "tap ShopButton\ntap ThemesTab\ntap BuyThemeButton(Clone) 3\ntap BackButton\nlook\n"));
        Assert.Contains("Background: [theme3]", Play(dir, START + "look\n"));
    }

    [Fact]
    public void StoreTabsShowTheirListsAndBackReturnsToTheTitle()
    {
        List<string> s = Screens(Play(NewDir(), START + "tap ShopButton\nlook\ntap KissesTab\nlook\ntap ThemesTab\nlook\ntap DogsTab\nlook\ntap BackButton\nlook\n"));
        string[] lists = { "BuyDogButton", "BuyKissButton", "BuyThemeButton" };
        // The list each of the first four looks should show: dogs, kisses, themes, then dogs
        // again.
        int[] shown = { 0, 1, 2, 0 };
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains("BackButton (button)", s[i]);
            Assert.DoesNotContain("PlayButton", s[i]);
            foreach (string list in lists) Assert.Equal(list == lists[shown[i]], s[i].Contains(list));
        }
        // The dog list holds 22 buttons.
        Assert.Equal(22, s[0].Split("BuyDogButton(Clone) (button)").Length - 1);
        Assert.Contains("PlayButton (button)", s[4]);
        Assert.DoesNotContain("BackButton", s[4]);
    }

    [Fact]
    public void SoundToggleSilencesMusicAndEffectsAndIsKept()
    {
        string dir = NewDir();
        // After sound is turned off, a tab is tapped, and no sound line may follow the music stop.
        string off = Play(dir, START + "tap ShopButton\ntap SoundButton\nlook\ntap KissesTab\n");
        Assert.Contains("music: stop", off);
        Assert.Contains("SoundText: Sounds: OFF", off);
        Assert.DoesNotContain("sound: ", off.Split("music: stop")[1]);
        string restart = Play(dir, START + "tap ShopButton\nlook\ntap SoundButton\nlook\ntap KissesTab\n");
        List<string> s = Screens(restart);
        // On restart, the saved OFF setting keeps the music from starting, so the output opens
        // with the first screen.
        Assert.StartsWith("screen:", restart);
        Assert.Contains("SoundText: Sounds: OFF", s[0]);
        Assert.Contains("SoundText: Sounds: ON", s[1]);
        // Turning sound back on plays the click first and then starts the music.
        Assert.Contains("sound: sfxButtonClickAlt\nmusic: play", restart);
        Assert.Contains("sound: sfxButtonClick\n", restart.Split("Sounds: ON")[1]);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        // Rate is on the title screen and the other three links are in the store; the URLs must
        // come out in tap order.
        string output = Play(NewDir(), START + "tap RateButton\ntap ShopButton\ntap MoreGamesButton\ntap PrivacyButton\ntap CreditsButton\n");
        Assert.Equal(new[]
        {
            "open URL: market://details?id=com.example.kissthepuppy",
            "open URL: https://play.google.com/store/apps/developer?id=Example+Studio",
            "open URL: http://studio.example/privacy",
            "open URL: http://studio.example/creditskissthepuppy",
        }, output.Split('\n').Where(l => l.StartsWith("open URL")));
    }
}
