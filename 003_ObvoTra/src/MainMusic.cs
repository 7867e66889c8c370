using UnityEngine;

/// <summary>
/// The click sound of the game's buttons.
/// </summary>
public class MainMusic : MonoBehaviour
{
    static MainMusic _refrence;
    public static MainMusic Instance { get { return _refrence; } }

    public AudioSource ClickSource;

    private void Awake()
    {
        _refrence = this;
    }

    public void Click()
    {
        ClickSource.Play();
    }
}
