using UnityEngine;

/// <summary>The splash (its audio and animation) and the scene that clears the saved prefs.</summary>
public static class SplashScenes
{
    /// <summary>The splash animation's length: its first frame plays the audio, its last loads NextScene.</summary>
    public const float AnimationLength = 3f;

    [Scene("Splash")]
    public static void Splash()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var go = new GameObject("Splash");
        var audio = go.AddComponent<AudioSource>();
        audio.clip = EngineHost.Clip("SplashSound", 2.5f);
        audio.playOnAwake = false;
        var splash = go.AddComponent<SplashScene>();
        splash.MyAudioSource = audio;
        splash.NextScene = ExampleScenes.FirstScene;
        var animator = go.AddComponent<Animator>();
        EngineHost.OnAnimation(animator, null, 0, splash.PlayAudio);
        EngineHost.OnAnimation(animator, null, AnimationLength, splash.OnEnd);
    }

    [Scene("PrefsClean")]
    public static void PrefsClean()
    {
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        new GameObject("PlayerPrefsClean").AddComponent<PlayerPrefsClean>();
    }
}
