/*
 * Tests for a tween helper, a quest and unlock component, and math utilities, run with xUnit
 * against real Unity objects. The assembly attribute turns off parallel test runs. Tween tests
 * advance time by calling FixedUpdate directly, so durations are measured in those calls. The
 * MainThread tests read and change a component that sits on an inactive object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TweenHandlerTests
{
    /// <summary>
    /// Hands back the object through out, so a test can read its transform and CanvasGroup after
    /// the tweens run.
    /// </summary>
    static TweenHandler Make(out GameObject obj)
    {
        obj = new GameObject("tweened");
        return new TweenHandler(obj);
    }

    /// <summary>
    /// Each FixedUpdate call is one time step, and every tween assertion below counts time in these
    /// steps.
    /// </summary>
    static int Run(TweenHandler tween, int steps)
    {
        for (int i = 0; i < steps; i++) tween.FixedUpdate();
        return steps;
    }

    [Fact]
    public void EveryCurveLandsExactlyOnItsTarget()
    {
        // Each of the eight curve indices gets a fresh handler, so no state carries over from the
        // previous curve.
        for (int transition = 0; transition < 8; transition++)
        {
            TweenHandler tween = Make(out GameObject obj);
            tween.transition = transition;
            tween.alphaTransition = transition;
            // from these values a plain interpolation ends a hair off the target
            tween.SetPos(3, 0.7f);
            tween.SetScale(3, 3, 3);
            tween.SetAlpha(0.7f);
            tween.SetTargetScale(0.1f, 0.1f, 0.1f, 0.1f);
            tween.SetTargetAlpha(0.1f, 0.1f);
            tween.SetTargetPos(0.1f, 0.1f);
            // The asserts use exact float equality, so every curve must finish on the target value
            // itself, not just close to it.
            Run(tween, 30);
            Assert.Equal(0.1f, obj.transform.localScale.x);
            Assert.Equal(0.1f, obj.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0.1f, obj.transform.localPosition.x);
            Assert.Equal(0.1f, obj.transform.localPosition.y);
        }
    }

    [Fact]
    public void CallbackRunsOnceAfterTheLastTweenAndMaySetTheNext()
    {
        // Scale runs for 0.1 and alpha for 0.5. After 10 steps scale is done but alpha is still
        // running, so the callback must not have fired yet.
        TweenHandler tween = Make(out GameObject obj);
        int calls = 0;
        tween.SetTargetScale(2, 2, 2, 0.1f);
        tween.SetTargetAlpha(0, 0.5f);
        // The callback starts a new position tween and swaps itself for a second callback. It
        // expects the handler to fire again when that new tween completes.
        tween.onCompleteCallback = () =>
        {
            calls++;
            if (calls == 1) tween.SetTargetPos(10, 0);
            tween.onCompleteCallback = () => calls += 10;
        };
        Run(tween, 10);
        Assert.Equal(2f, obj.transform.localScale.x);
        Assert.Equal(0, calls);
        // By 26 steps the alpha tween has ended too, so the first callback has run exactly once.
        Run(tween, 16);
        Assert.Equal(1, calls);
        // The position tween finishes and the replacement callback adds 10, giving 1 + 10 = 11.
        Run(tween, 40);
        Assert.Equal(10f, obj.transform.localPosition.x);
        Assert.Equal(11, calls);
        // With no tween running, more steps must not run any callback again.
        Run(tween, 40);
        Assert.Equal(11, calls);
    }

    [Fact]
    public void DelayHoldsTheNextTweensOnce()
    {
        TweenHandler tween = Make(out GameObject obj);
        tween.SetDelay(1);
        tween.SetTargetPos(0, 100);
        // A one-unit delay must still be holding the move after 45 steps.
        Run(tween, 45);
        Assert.Equal(0f, obj.transform.localPosition.y);
        Run(tween, 6 + 25);
        Assert.Equal(100f, obj.transform.localPosition.y);
        // The delay held only the tween set after it, so this move finishes within 25 steps with
        // no wait.
        tween.SetTargetPos(0, 0);
        Run(tween, 25);
        Assert.Equal(0f, obj.transform.localPosition.y);
    }

    [Fact]
    public void StopEndsEveryTweenWhereItIsAndDropsTheCallback()
    {
        TweenHandler tween = Make(out GameObject obj);
        bool called = false;
        tween.SetTargetPos(100, 0);
        tween.onCompleteCallback = () => called = true;
        Run(tween, 10);
        // Ten steps into a 100-unit move, Stop freezes x between 1 and 99. Fifty more steps leave
        // x the same, and the callback never runs.
        tween.Stop();
        float x = obj.transform.localPosition.x;
        Run(tween, 50);
        Assert.InRange(x, 1f, 99f);
        Assert.Equal(x, obj.transform.localPosition.x);
        Assert.False(called);
    }

    [Fact]
    public void MoveDurationSetAfterSetTargetPosCounts()
    {
        TweenHandler tween = Make(out GameObject obj);
        tween.SetTargetPos(100, 0);
        // The duration is set after SetTargetPos, yet it still governs this move: x is short of
        // 100 after 30 steps and on 100 after 51.
        tween.moveDuration = 1f;
        Run(tween, 30);
        Assert.True(obj.transform.localPosition.x < 100f);
        Run(tween, 21);
        Assert.Equal(100f, obj.transform.localPosition.x);
    }

    [Fact]
    public void OrigPosIsWhereTheObjectStoodWhenTheHandlerWasMade()
    {
        var obj = new GameObject("button");
        // The original position is read when the handler is built, here (5, 7).
        obj.transform.localPosition = new Vector2(5, 7);
        var tween = new TweenHandler(obj);
        // A displacement is added at once to the current position, so y goes from 7 to 57 without
        // stepping.
        tween.DisplacePos(0, 50);
        Assert.Equal(57f, obj.transform.localPosition.y);
        tween.GoToOrigPos();
        Run(tween, 30);
        Assert.Equal(7f, obj.transform.localPosition.y);
        tween.DisplaceTargetPos(10, 0);
        // SetToOrigPos, called after a displaced target, wins, and x ends back at 5.
        tween.SetToOrigPos();
        Run(tween, 30);
        Assert.Equal(5f, obj.transform.localPosition.x);
    }
}

public class MainThreadRuleTests
{
    static MainThread Fresh()
    {
        // Unity does not call Awake on a component added to an inactive object, so the tests see
        // the component's field initial state.
        var obj = new GameObject("spare");
        obj.SetActive(false);
        return obj.AddComponent<MainThread>();
    }

    [Fact]
    public void EachHitCountsOnlyForItsQuestAndProgressIsCapped()
    {
        MainThread main = Fresh();
        // quest 0: kiss puppies; perfect hits count too
        main.AddQuestHit(1); main.AddQuestPerfectHit(1); main.AddQuestStarDog(1); main.AddQuestScore(5); main.AddQuestHighScore(9);
        Assert.Equal(2, main.GetQuestProgress());
        // A hit of 100 pushes progress past the target, and progress is then held at GetQuestMax.
        main.AddQuestHit(100);
        Assert.Equal(main.GetQuestMax(), main.GetQuestProgress());
        int[] expected = { 1, 1, 1, 5, 9 };
        for (int quest = 1; quest < 5; quest++)
        {
            // Each UpdateQuestID moves to the next quest and resets progress to 0. Afterward only
            // that quest's own adder counts, worth 1, 1, 1, 5 or 9.
            main.UpdateQuestID();
            Assert.Equal(quest, main.GetQuestID());
            Assert.Equal(0, main.GetQuestProgress());
            main.AddQuestHit(1); main.AddQuestPerfectHit(1); main.AddQuestStarDog(1); main.AddQuestScore(5); main.AddQuestHighScore(9);
            Assert.Equal(expected[quest], main.GetQuestProgress());
        }
        // quest 4 keeps the best single game, not a sum
        main.AddQuestHighScore(4);
        Assert.Equal(9, main.GetQuestProgress());
        main.AddQuestHighScore(1000);
        Assert.Equal(main.GetQuestMax(), main.GetQuestProgress());
        // After quest 4 the ID wraps back to 0.
        main.UpdateQuestID();
        Assert.Equal(0, main.GetQuestID());
    }

    [Fact]
    public void QuestsCycleWithTheirTargetsRewardsAndDescriptions()
    {
        MainThread main = Fresh();
        int[] min = { 15, 10, 5, 100, 12 }, max = { 25, 16, 10, 125, 35 }, reward = { 30, 35, 25, 50, 40 };
        string[] desc = { "Kiss {0} Puppies", "Get {0} Perfect Kisses", "Kiss {0} Star Dogs", "Score {0} Points", "Score {0} In One Game" };
        // Before any update, quest 0's target is exactly 15, the bottom of its range.
        Assert.Equal(15, main.GetQuestMax());
        for (int step = 1; step <= 10; step++)
        {
            main.UpdateQuestID();
            // The step modulo 5 tracks the quest ID, so steps 5 and 10 land on quest 0 again. The
            // target is checked only against its range, while the reward and text are fixed per
            // quest.
            int quest = step % 5;
            Assert.InRange(main.GetQuestMax(), min[quest], max[quest]);
            Assert.Equal(reward[quest], main.GetQuestReward());
            Assert.Equal(string.Format(desc[quest], main.GetQuestMax()), main.GetQuestDesc());
        }
    }

    [Fact]
    public void OnlyAStrictlyHigherScoreIsKept()
    {
        MainThread main = Fresh();
        Assert.Equal(0, main.GetBestScore(0));
        // Scores are kept per index. A 3 recorded after a 7 leaves 7, and index 1 holds its own 2.
        main.RecordBestScore(0, 7);
        main.RecordBestScore(0, 3);
        main.RecordBestScore(1, 2);
        Assert.Equal(7, main.GetBestScore(0));
        Assert.Equal(2, main.GetBestScore(1));
    }

    [Fact]
    public void UnlockingAndEnablingDogsAndKisses()
    {
        MainThread main = Fresh();
        // Enabling a locked dog does not unlock it. Unlocking then leaves it enabled.
        main.SetIsDogEnabled(5, true);
        Assert.False(main.IsDogUnlocked(5));
        main.UnlockDog(5);
        Assert.True(main.IsDogEnabled(5));
        main.SetIsDogEnabled(5, false);
        Assert.True(main.IsDogUnlocked(5));
        Assert.False(main.IsDogEnabled(5));
        // A second unlock of a dog the player disabled does not turn it back on.
        main.UnlockDog(5);
        Assert.False(main.IsDogEnabled(5));
        Assert.False(main.IsKissUnlocked(3));
        // Unlocking the same kiss twice leaves it simply unlocked.
        main.UnlockKiss(3);
        main.UnlockKiss(3);
        Assert.True(main.IsKissUnlocked(3));
    }
}

public class MathLibraryTests
{
    [Fact]
    public void CollisionIsABoxOfTheCombinedRadii()
    {
        // The arguments read as x, y and radius per object, and they collide when both axis gaps
        // are under the summed radius. Here the gap is 50 against 60, so they collide.
        Assert.True(MathLibrary.IsCollidingRadius(0, 70, 40, 0, 20, 20));
        // Gaps of 59 on both axes still collide, though the diagonal distance is about 83. The
        // test is a box, not a circle.
        Assert.True(MathLibrary.IsCollidingRadius(0, 0, 40, 59, 59, 20));
        // A gap of exactly 60 equals the radius sum and does not collide, on either axis and
        // either side.
        Assert.False(MathLibrary.IsCollidingRadius(0, 0, 40, 60, 0, 20));
        Assert.False(MathLibrary.IsCollidingRadius(0, 0, 40, 0, -60, 20));
    }

    [Fact]
    public void RandomizeStaysInTheInclusiveRangeWhicheverWayTheBoundsCome()
    {
        var seen = new bool[3];
        var floats = new HashSet<float>();
        for (int i = 0; i < 300; i++)
        {
            // The bounds are passed high first, and results fall in 3 to 5 inclusive. Any other
            // value would break the seen index.
            int n = MathLibrary.Randomize(5, 3);
            seen[n - 3] = true;
            float f = MathLibrary.Randomize(0.75f, 0.25f);
            Assert.InRange(f, 0.25f, 0.75f);
            floats.Add(f);
        }
        Assert.All(seen, Assert.True);
        Assert.True(floats.Count > 10);
    }

    [Fact]
    public void HexColoursBothWays()
    {
        // A leading "#" or "0x" is skipped. Eight digits carry alpha, so 80 gives 128/255, while
        // six digits give alpha 1.
        Assert.Equal(new Color(1, 0, 0, 128 / 255f), MathLibrary.HexToColor("#FF000080"));
        Assert.Equal(new Color(0, 1, 0, 1), MathLibrary.HexToColor("0x00FF00"));
        // Output is six uppercase digits with alpha dropped.
        Assert.Equal("00FF00", MathLibrary.ColorToHex(new Color32(0, 255, 0, 128)));
        // Three-digit shorthand is not expanded and throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => MathLibrary.HexToColor("FFF"));
    }

    [Fact]
    public void SecondsAndDatesRoundTrip()
    {
        double now = MathLibrary.GetNowInSeconds();
        DateTime date = MathLibrary.ConvertSecondsToDateTime(now);
        Assert.InRange((DateTime.Now - date).TotalSeconds, 0, 5);
        // Seconds count from DateTime's year-one start, so 86400 seconds, one day, gives January 2
        // of year 1.
        Assert.Equal(new DateTime(1, 1, 2), MathLibrary.ConvertSecondsToDateTime(86400));
    }

    [Fact]
    public void Md5IsLowercaseHexAndEmptyForTheEmptyString()
    {
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MathLibrary.GetMd5Hash("abc"));
        // An empty input gives an empty string, not a hash.
        Assert.Equal("", MathLibrary.GetMd5Hash(""));
    }
}
