/*
 * Plays the story from the game's start through the engine host. Play opens a conversation whose
 * lines type out in the Right and Left boxes, taps complete and advance them, and its end opens
 * the MG_Car minigame over Story_City through AdditiveSystem. The minigame tests end it by
 * skipping or going out, then check the checkpoint, the MG_Car_Done event and where the next Play
 * resumes. The last two tests call ConversationVision.GetLines and PersianLang.GetText directly on
 * new components.
 */
using Conversation;
using EltaRen.Story;
using GameEvents;
using StoryAdditive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The story from the game's start: Play, the conversation typed and tapped through, the minigame over
/// the story, its end, and where the story goes on.
/// </summary>
public class StoryTests : GameTestBase
{
    /// <summary>
    /// Throws when that side's box is absent, because Find returns null, so callers wait for the
    /// box first.
    /// </summary>
    static string Line(string side) => GameObject.Find("Line" + side).GetComponent<Text>().text;

    /// <summary>
    /// Checks that the box exists before reading it, so Line is never called on a missing box.
    /// </summary>
    static void WaitTyping(string side) => Assert.True(Until(() => GameObject.Find("Line" + side) != null && Line(side) != ""));

    /// <summary>Waits for the line's typing in that side's box, taps it short, then taps on.</summary>
    static void TapLine(string side)
    {
        WaitTyping(side);
        // Two taps are needed because the first only completes the typing, as the first test
        // shows.
        Do("click Tap");
        Do("click Tap");
    }

    static void PlayToMinigame()
    {
        // The conversation's two lines, right then left, lead straight to the car minigame.
        StartGame();
        Do("click Play");
        TapLine("Right");
        TapLine("Left");
        Assert.True(Until(() => MG_Car.Instance != null));
    }

    [Fact]
    public void Play_TypesAndTapsThroughTheFirstConversation_ThenOpensItsMinigameOverTheStory()
    {
        StartGame();
        Do("click Play");
        Assert.True(Until(() => GameObject.Find("LineRight") != null));
        // Half a second in, the line is partly typed: it is neither empty nor the full text.
        EngineHost.RunSeconds(0.5f);
        var full = PersianLang.Instance.GetText("اسپایدی! دزدها با ماشین فرار کردن.");
        Assert.NotEqual("", Line("Right"));
        Assert.NotEqual(full, Line("Right"));

        // The first tap shows the whole line at once; another second of frames leaves it
        // unchanged, and the left box is not open yet.
        Do("click Tap");
        Assert.Equal(full, Line("Right"));
        EngineHost.RunSeconds(1);
        Assert.Equal(full, Line("Right"));
        Assert.Null(GameObject.Find("LineLeft"));

        // The second tap replaces the right box with the left one and shows the Spidy clone.
        Do("click Tap");
        Assert.True(Until(() => GameObject.Find("LineLeft") != null));
        Assert.Null(GameObject.Find("LineRight"));
        Assert.NotNull(GameObject.Find("Spidy(Clone)"));
        TapLine("Left");

        Assert.True(Until(() => MG_Car.Instance != null));
        Assert.Equal("Story_City", SceneManager.GetActiveScene().name);
        Assert.True(AdditiveSystem.Instance.IsShowing);
        Assert.Null(GameObject.Find("LineLeft"));
    }

    [Fact]
    public void SkippedMinigame_KeepsItsEventAndTheNextCheckpoint_AndPlayGoesOnThereInTheNextRun()
    {
        PlayerPrefs.SetInt("MG_Car", 1);
        PlayToMinigame();
        MG_Car.Instance.ShowGameOver();
        Do("click Skip");
        Assert.True(Until(() => MG_Car.Instance == null));
        WaitTyping("Right");
        // Skipping still counts the minigame: the checkpoint moves to 1 and a Start:1:1
        // progression event is logged.
        Assert.Equal(1, StoryData.Instance.CheckPoint);
        Assert.Contains("progression event: Start:1:1", Log.ToString());

        NewRun();
        StartGame();
        // The MG_Car_Done event survives into the next run, and Play resumes at checkpoint 1's
        // line.
        Assert.True(EventManager.Instance.IsExistEvent("MG_Car_Done"));
        Do("click Play");
        WaitTyping("Right");
        Do("click Tap");
        Assert.Equal(PersianLang.Instance.GetText("دزد توی انبار قایم شده. آروم برو تو."), Line("Right"));
    }

    [Fact]
    public void LostMinigame_GoOut_PlaysTheSameCheckpointAgain()
    {
        PlayToMinigame();
        MG_Car.Instance.ShowGameOver();
        // GoOut after a loss returns to the story at checkpoint 0, so the first line plays again
        // and no MG_Car_Done event is kept.
        Do("click GoOut");
        Assert.True(Until(() => MG_Car.Instance == null));
        WaitTyping("Right");
        Do("click Tap");
        Assert.Equal(PersianLang.Instance.GetText("اسپایدی! دزدها با ماشین فرار کردن."), Line("Right"));
        Assert.Equal(0, StoryData.Instance.CheckPoint);
        Assert.False(EventManager.Instance.IsExistEvent("MG_Car_Done"));
    }

    [Fact]
    public void AdditiveSystem_IgnoresASecondShow_AndKillAllAdditivesEndsWithoutItsCallback()
    {
        PlayToMinigame();
        bool ended = false;
        // A second Show while MG_Car is up is ignored, so no MG_Stealth appears a second later.
        AdditiveSystem.Instance.Show("MG_Stealth", "", r => ended = true);
        EngineHost.RunSeconds(1);
        Assert.Null(Object.FindObjectOfType<MG_Stealth>());

        // Killing all additives closes MG_Car without running its end callback, so the story does
        // not go on to a LineRight box.
        AdditiveSystem.Instance.KillAllAdditives();
        EngineHost.RunSeconds(2);
        Assert.False(AdditiveSystem.Instance.IsShowing);
        Assert.Null(Object.FindObjectOfType<MG_Car>());
        Assert.Null(GameObject.Find("LineRight"));
        Assert.False(ended);

        // The killed minigame's callback does not end the next scene shown without one.
        AdditiveSystem.Instance.Show("MG_Stealth", "");
        Assert.True(Until(() => Object.FindObjectOfType<MG_Stealth>() != null));
        AdditiveSystem.Instance.Hide(AdditiveSystem.Instance.CurrentObject);
        Assert.True(Until(() => !AdditiveSystem.Instance.IsShowing));
        // Two seconds give any leftover callback time to restart the story before the check.
        EngineHost.RunSeconds(2);
        Assert.Null(GameObject.Find("LineRight"));
    }

    [Fact]
    public void GetLines_BreaksAtTheLastSpaceBeforeTheLength()
    {
        var vision = new GameObject().AddComponent<ConversationVision>();
        // With length 10, "aaaa bbbb cccc" breaks at the space after bbbb, at position 9, and cccc
        // goes to the next line.
        Assert.Equal(new[] { "aaaa bbbb", "cccc" }, vision.GetLines("aaaa bbbb cccc", 10));
        Assert.Equal(new[] { "aaaa bbbb" }, vision.GetLines("aaaa bbbb", 10));
        // A word longer than the line keeps a line of its own.
        Assert.Equal(new[] { "aaaaaaaaaaaa", "bb" }, vision.GetLines("aaaaaaaaaaaa bb", 10));
        // The 20-character word is not split, and the words on either side of it get lines of
        // their own.
        Assert.Equal(new[] { "aaaa", new string('b', 20), "c" }, vision.GetLines("aaaa " + new string('b', 20) + " c", 10));
    }

    [Fact]
    public void PersianLang_ShapesAndOrdersLikeTheGamesOwnLiterals()
    {
        // GetText returns shaped presentation forms with the words in reversed order, while the
        // Latin word and the digits keep their left-to-right order.
        var persian = new GameObject().AddComponent<PersianLang>();
        // Session's loading text.
        Assert.Equal("ﺕﺎﻋﻼﻃﺍ ﺖﻓﺎﯾﺭﺩ", persian.GetText("دریافت اطلاعات"));
        Assert.Equal("(ﯽﺑﻮﺧ) Hello 123 ﻡﻼﺳ", persian.GetText("سلام Hello 123 (خوبی)"));
    }
}
