/*
 * Plays the splash sound on request and, when OnEnd is called, loads the scene named by NextScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    public AudioSource MyAudioSource;
    public string NextScene;
    public void PlayAudio()
    {
        MyAudioSource.Play();
    }

    public void OnEnd()
    {
        SceneManager.LoadScene(NextScene);
    }
}
