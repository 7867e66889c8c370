/*
 * Plays the car, stealth and cafenet minigames, either reached from the story through
 * OpenFromStory with a preset checkpoint or loaded alone through OpenAlonePastTutorial, and checks
 * how each is won, lost and paced. Story runs must leave the additive overlay, raise the
 * minigame's done event and advance the checkpoint by one. The car helpers read a thief's aimed
 * pose from its label and tap Left or Right until Spidy stands on the other pose. Private fields
 * are read through Get by reflection, so some tests can force a game state directly.
 */
using System.Linq;
using System.Reflection;
using EltaRen.Story;
using GameEvents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneParts;

/// <summary>
/// The car, stealth and cafenet minigames: won over the story from the game's start, lost when opened
/// alone, and the rules they rest on.
/// </summary>
public class MinigamesTests : GameTestBase
{
    /// <summary>
    /// Returns null when no object has that name; TextOf must not be used on an object without a
    /// Text component.
    /// </summary>
    static string TextOf(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    /// <summary>
    /// Reads a private instance field declared on the object's own runtime type.
    /// </summary>
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);


    /// <summary>Plays from the start to the minigame of that checkpoint, tapping through its two lines.</summary>
    static void OpenFromStory(int checkPoint, string firstSide, string secondSide)
    {
        // The checkpoint is stored before StartGame, so Play opens the story at that minigame.
        PlayerPrefs.SetInt("Story_CheckPoint", checkPoint);
        StartGame();
        Do("click Play");
        // Each side's line must show text before the two taps that move past it.
        foreach (var side in new[] { firstSide, secondSide })
        {
            Assert.True(Until(() => !string.IsNullOrEmpty(TextOf("Line" + side))));
            Do("click Tap");
            Do("click Tap");
        }
    }

    static void AssertWonOverTheStory(string doneEvent, int nextCheckPoint)
    {
        // The win counts only once the additive overlay has closed.
        Assert.True(Until(() => !AdditiveSystemShowing()));
        Assert.True(EventManager.Instance.IsExistEvent(doneEvent));
        Assert.Equal(nextCheckPoint, StoryData.Instance.CheckPoint);
    }

    /// <summary>
    /// A destroyed or missing AdditiveSystem counts as not showing, because UnityEngine.Object
    /// converts to false in that case.
    /// </summary>
    static bool AdditiveSystemShowing() => StoryAdditive.AdditiveSystem.Instance && StoryAdditive.AdditiveSystem.Instance.IsShowing;

    /// <summary>
    /// Takes the last space-separated word of the aim label, so "aims at pose 3" gives 3.
    /// </summary>
    static int Aim(string thief) => int.Parse(TextOf(thief + "Aim").Split(' ').Last());

    static void MoveSpidyTo(int pose)
    {
        // Taps one pose at a time toward the target and stops early if Spidy dies; there is no
        // step limit.
        while (!MG_Car_Spidy.Instance.IsDead && MG_Car_Spidy.Instance.CurrentPos() != pose)
            Do(MG_Car_Spidy.Instance.CurrentPos() < pose ? "click Right" : "click Left");
    }

    /// <summary>Stands by the thief whose poses are first and first + 1, on the one it does not aim at.</summary>
    static void Dodge(string thief, int first, float seconds)
    {
        // Runs seconds*30 + 1 steps, so 0 seconds still gives one step, and stops once the thief's
        // aim label is gone.
        for (int i = 0; i <= seconds * 30 && GameObject.Find(thief + "Aim") != null; i++)
        {
            // For Thief2 with first 2, an aim at 2 sends Spidy to 3 and an aim at 3 sends him to
            // 2.
            MoveSpidyTo(Aim(thief) == first ? first + 1 : first);
            EngineHost.Step();
        }
    }

    static void OpenAlonePastTutorial(string scene)
    {
        EngineHost.LoadScene(scene);
        // 1.1 seconds passes the tutorial freeze, which the Tutorial test places between 0.9 and
        // 1.1 seconds.
        EngineHost.RunSeconds(1.1f);
        if (scene == "MG_Car") Do("click Ok");
    }

    [Fact]
    public void Car_TwoThievesTakenOut_WinsOverTheStory()
    {
        OpenFromStory(0, "Right", "Left");
        // A zero timeScale marks the tutorial freeze, which Ok then releases.
        Assert.True(Until(() => MG_Car.Instance != null && Time.timeScale == 0));
        Do("click Ok");
        // Thief1 uses poses 0 and 1 and Thief2 uses 2 and 3; each gets up to 20 seconds of
        // dodging.
        Dodge("Thief1", 0, 20);
        Dodge("Thief2", 2, 20);
        AssertWonOverTheStory("MG_Car_Done", 1);
    }

    [Fact]
    public void Car_ThiefFlipsToSpidysSide_ShootsAfterItsWait_GameOverTwoSecondsLater_SkipFromSecondPlay()
    {
        OpenAlonePastTutorial("MG_Car");
        var thief = GameObject.Find("Thief1").GetComponent<MG_Car_Thief>();
        int state = thief.CurrentState;
        // Each pass is one step, dodging Thief2 only, until Thief1 changes state, for at most 100
        // passes.
        for (int i = 0; i < 100 && thief.CurrentState == state; i++)
            Dodge("Thief2", 2, 0);
        Assert.Equal(1 - state, thief.CurrentState);
        Assert.Equal("aims at pose " + thief.States[1 - state].SpidyPos, TextOf("Thief1Aim"));
        // Standing on the pose the thief now aims at must get Spidy shot, and the thief must not
        // flip again afterwards.
        MoveSpidyTo(thief.States[1 - state].SpidyPos);
        Assert.True(EngineHost.RunUntil(() => MG_Car_Spidy.Instance.IsDead));
        Assert.Equal(1 - state, thief.CurrentState);

        // Game over must not appear before 1.9 seconds and must appear by 2.1 seconds, with time
        // stopped and no Skip.
        EngineHost.RunSeconds(1.9f);
        Assert.Null(GameObject.Find("GameOver"));
        EngineHost.RunSeconds(0.2f);
        Assert.Contains("[GoOut]", Show());
        Assert.DoesNotContain("[Skip]", Show());
        Assert.Equal(0, Time.timeScale);

        // On a second load of the scene the same game over shows Skip.
        EngineHost.LoadScene("MG_Car");
        EngineHost.Step();
        MG_Car.Instance.ShowGameOver();
        Assert.Contains("[Skip]", Show());
    }

    [Fact]
    public void Tutorial_FreezesTimeASecondIn_OkResumes()
    {
        EngineHost.LoadScene("MG_Car");
        EngineHost.RunSeconds(0.9f);
        Assert.Equal(1, Time.timeScale);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(0, Time.timeScale);
        // The charge slider must not move during the frozen second.
        var charge = GameObject.Find("Thief1Charge").GetComponent<Slider>().value;
        EngineHost.RunSeconds(1);
        Assert.Equal(charge, GameObject.Find("Thief1Charge").GetComponent<Slider>().value);

        Do("click Ok");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("Tutorial"));

        // Ok before the freeze: time goes on.
        EngineHost.LoadScene("MG_Car");
        // Ok at 0.5 seconds, before the freeze point, must keep time running past the one-second
        // mark.
        EngineHost.RunSeconds(0.5f);
        Do("click Ok");
        EngineHost.RunSeconds(1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Thief_ChargesWhileSpidyIsOnItsSide_DrainsAtTheSameRateDownToZero()
    {
        OpenAlonePastTutorial("MG_Car");
        var charge = GameObject.Find("Thief1Charge").GetComponent<Slider>();
        var start = charge.value;
        // Two seconds beside Thief1 should raise the charge by about 0.4, about 0.2 per second.
        Dodge("Thief1", 0, 2);
        Assert.InRange(charge.value - start, 0.38f, 0.42f);
        var top = charge.value;
        // One second away should lower it by about 0.2, the same rate, and three more seconds must
        // leave exactly 0.
        Dodge("Thief2", 2, 1);
        Assert.InRange(top - charge.value, 0.18f, 0.22f);
        Dodge("Thief2", 2, 3);
        Assert.Equal(0, charge.value);
    }

    [Fact]
    public void Stealth_EveryGuardGrabbed_RoomByRoomBehindTheBlackPage_WinsOverTheStory()
    {
        OpenFromStory(1, "Right", "Left");
        Assert.True(Until(() => MG_Stealth.Instance != null));
        // _blackPage is the animator whose Show flag covers the room change.
        var blackPage = Get<Animator>(MG_Stealth.Instance, "_blackPage");
        foreach (var guard in new[] { "Guard1", "Guard2", "Guard3" })
        {
            // A guard is chosen only after it has looked back and then turned ahead again.
            Assert.True(Until(() => TextOf(guard + "Look") == "looks back"));
            Assert.True(Until(() => TextOf(guard + "Look") == "looks ahead"));
            // The first click is expected to take out the guard, removing its Enemy object; the
            // second click follows once that has happened.
            Do("click " + guard);
            Assert.True(Until(() => GameObject.Find(guard + "Enemy") == null));
            Do("click " + guard);
            // Guard2 is the last guard of the first room, so the black page covers the move to
            // room index 1, and Room1 is gone 1.1 seconds later.
            if (guard == "Guard2")
            {
                Assert.True(blackPage.GetBool("Show"));
                Assert.Equal(0, MG_Stealth.Instance.CurrentRoomIndex);
                EngineHost.RunSeconds(1.1f);
                Assert.Equal(1, MG_Stealth.Instance.CurrentRoomIndex);
                Assert.Null(GameObject.Find("Room1"));
                Assert.False(blackPage.GetBool("Show"));
            }
        }
        AssertWonOverTheStory("MG_Stealth_Done", 2);
    }

    [Fact]
    public void Stealth_AnotherGuardChosenMidMoveOrMidGrab_IsIgnored()
    {
        OpenAlonePastTutorial("MG_Stealth");
        // In this room, guards[0] goes with the Guard1 labels and guards[1] with Guard2.
        var guards = MG_Stealth.Instance.GetCurrentRoom().m_enemies;
        var pivot = GameObject.Find("SpidyPivot").transform;
        Assert.True(EngineHost.RunUntil(() => TextOf("Guard2Look") == "looks back"));
        Assert.True(EngineHost.RunUntil(() => TextOf("Guard2Look") == "looks ahead"));
        Do("click Guard2");
        Do("click Guard2");
        // A Guard1 click while the Guard2 action is under way must be ignored: within 1.5 seconds
        // guards[0] is not held, and Spidy stays at Guard2's x.
        Do("click Guard1");
        Assert.False(EngineHost.RunUntil(() => guards[0].Transform.parent == pivot, 1.5f));
        Assert.Equal(guards[1].Transform.position.x, MG_Stealth_Spidy.Instance.transform.position.x);
        Do("click Guard1");

        Assert.True(EngineHost.RunUntil(() => TextOf("Guard2Look") == "looks back"));
        Assert.True(EngineHost.RunUntil(() => TextOf("Guard2Look") == "looks ahead"));
        Do("click Guard2");
        Assert.True(EngineHost.RunUntil(() => guards[1].Transform.parent == pivot));
        // The arrow key is expected to finish the grab of guards[1], which is attached to
        // SpidyPivot, while Guard1 stays untouched.
        Do("key LeftArrow");
        Assert.True(EngineHost.RunUntil(() => guards[1].IsDone()));
        Assert.False(guards[0].IsDone());
        Assert.NotNull(GameObject.Find("Guard1Enemy"));
    }

    [Fact]
    public void Stealth_GuardLookingBackWithSpidyInSight_KillsHim_GameOver()
    {
        OpenAlonePastTutorial("MG_Stealth");
        Assert.True(EngineHost.RunUntil(() => TextOf("Guard2Look") == "looks back"));
        // Choosing Guard2 while it looks back is expected to end in game over, with the guard not
        // taken out.
        Do("click Guard2");
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("GameOver") != null));
        Assert.False(MG_Stealth.Instance.GetCurrentRoom().m_enemies[1].IsDone());
        Assert.Contains("[GoOut]", Show());
    }

    [Fact]
    public void Cafenet_LitButtonsClickedInTime_WinOverTheStory()
    {
        OpenFromStory(2, "Left", "Right");
        Assert.True(Until(() => Object.FindObjectOfType<MG_Cafenet>() != null));
        var game = Object.FindObjectOfType<MG_Cafenet>();
        // Five lit buttons clicked in turn are expected to fill the win slider to 1.
        for (int i = 0; i < 5; i++)
        {
            Assert.True(Until(() => game.Moves.Any(m => m.Button.GetComponent<Button>().interactable)));
            Do("click " + game.Moves.First(m => m.Button.GetComponent<Button>().interactable).Name);
        }
        Assert.Equal(1, GameObject.Find("WinSlider").GetComponent<Slider>().value);
        AssertWonOverTheStory("MG_Cafenet_Done", 3);
    }

    [Fact]
    public void Cafenet_MissedButtonsAreWrongMoves_TheLoseCountEndsIt_GameOverFollows()
    {
        OpenAlonePastTutorial("MG_Cafenet");
        var lose = GameObject.Find("LoseSlider").GetComponent<Slider>();
        // With no clicks, each missed button counts as a wrong move; the slider drops by a third,
        // so three misses empty it.
        Assert.True(EngineHost.RunUntil(() => lose.value < 1));
        Assert.Equal(1 - 1f / 3, lose.value, 3);
        Assert.True(EngineHost.RunUntil(() => lose.value == 0, 20));
        // Game over is not shown the moment the slider hits 0, but 2.1 seconds later, offering
        // GoOut without Sefr or Yek.
        Assert.Null(GameObject.Find("GameOver"));
        EngineHost.RunSeconds(2.1f);
        Assert.Contains("[GoOut]", Show());
        Assert.DoesNotContain("[Sefr]", Show());
        Assert.DoesNotContain("[Yek]", Show());
    }

    [Fact]
    public void Cafenet_BothCountsReachedOnOneRound_IsAWin()
    {
        OpenAlonePastTutorial("MG_Cafenet");
        var game = Object.FindObjectOfType<MG_Cafenet>();
        // Both counters are set to their limits in the same round, and CheckForNext must choose
        // Win over Lose.
        Set(game, "_successMove", Get<int>(game, "_winCount"));
        Set(game, "_wrongMove", Get<int>(game, "_loseCount"));
        game.CheckForNext();
        var animator = Get<Animator>(game, "_animator");
        Assert.True(animator.GetBool("Win"));
        Assert.False(animator.GetBool("Lose"));
        // A win must not lead to the game over page.
        EngineHost.RunSeconds(2.1f);
        Assert.Null(GameObject.Find("GameOver"));
    }
}
