using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A page that covers the screen with a text while scenes switch. Show covers and Hide uncovers;
/// each calls onDone once its fade time has passed (unscaled, so a paused game still switches).
/// </summary>
public class BlackPage : MonoBehaviour
{
    public GameObject Page;
    public Text MyText;
    public float FadeTime = 0.5f;

    public void Show(string text, Action onDone)
    {
        MyText.text = text;
        Page.SetActive(true);
        StartCoroutine(afterFade(onDone));
    }

    public void Hide(Action onDone)
    {
        StartCoroutine(afterFade(() =>
        {
            Page.SetActive(false);
            onDone?.Invoke();
        }));
    }

    IEnumerator afterFade(Action onDone)
    {
        float t = 0;
        while (t < FadeTime)
        {
            yield return null;
            t += Time.unscaledDeltaTime;
        }
        onDone?.Invoke();
    }
}
