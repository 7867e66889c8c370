/*
 * Checks two scenes. The splash scene starts its audio on the first frame and switches to its
 * NextScene only once SplashScenes.AnimationLength has passed. The PrefsClean scene deletes
 * PlayerPrefs that were saved in an earlier run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BuildJobsTests : EngineTestBase
{
    [Fact]
    public void Splash_PlaysItsAudio_ThenLoadsNextSceneAtTheEndOfItsAnimation()
    {
        EngineHost.LoadScene("Splash");
        var splash = Object.FindObjectOfType<SplashScene>();
        var next = splash.NextScene;
        EngineHost.Step();
        Assert.True(splash.MyAudioSource.isPlaying);

        // Half a second short of the animation's length the scene must still be Splash, and one
        // more second takes it past the end.
        EngineHost.RunSeconds(SplashScenes.AnimationLength - 0.5f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        EngineHost.RunSeconds(1);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PrefsClean_DeletesPrefsSavedInAnEarlierRun()
    {
        PlayerPrefs.SetString("id", "player-1");
        PlayerPrefs.SetInt("tutorial", 1);
        NewRun();
        Assert.Equal("player-1", PlayerPrefs.GetString("id"));

        EngineHost.LoadScene("PrefsClean");
        EngineHost.Step();
        // The deletion is checked after another NewRun, so the keys must also be gone from the
        // prefs read back from the data folder.
        NewRun();
        Assert.False(PlayerPrefs.HasKey("id"));
        Assert.False(PlayerPrefs.HasKey("tutorial"));
    }
}
