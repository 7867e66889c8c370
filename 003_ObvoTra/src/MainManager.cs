using ObvoTra.Extensions;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The game's manager, kept across scenes: the story's start, the sound settings and the store page.
/// </summary>
public class MainManager : MonoBehaviour
{
    static MainManager _refrence;
    public static MainManager Instance { get { return _refrence; } }

    /// <summary>
    /// Set to open the menu straight on the second room and go on into the story.
    /// </summary>
    public bool GoToEpisodes;

    public AudioMixer Mixer;
    public string CafeStoreURL, MyketStoreURL;

    private void Awake()
    {
        _refrence = this;
    }

    private void Start()
    {
        RefreshAudioMixer();
        // The update prompt needs the remote configs that the server connection fetches.
        ServerSystem.Instance.OnConnectEvent += ServerSystem.Instance.CheckForUpdate;
    }

    public bool AudioVolume_Musics_Mute
    {
        get { return UserData.GetBool("AudioVolume_Musics_Mute", false); }
        set { UserData.SetBool("AudioVolume_Musics_Mute", value); }
    }

    public bool AudioVolume_Dialogues_Mute
    {
        get { return UserData.GetBool("AudioVolume_Dialogues_Mute", false); }
        set { UserData.SetBool("AudioVolume_Dialogues_Mute", value); }
    }

    /// <summary>
    /// A muted group goes down to -80 dB, an unmuted one plays at 0 dB.
    /// </summary>
    public void RefreshAudioMixer()
    {
        Mixer.SetFloat("MusicsVolume", AudioVolume_Musics_Mute ? -80 : 0);
        Mixer.SetFloat("DialoguesVolume", AudioVolume_Dialogues_Mute ? -80 : 0);
    }

    /// <summary>
    /// The game's own page in the store the build is set to.
    /// </summary>
    public string GetStoreURL()
    {
        return InAppPurchases.Instance.Store == InAppPurchases.Stores.Myket ? MyketStoreURL : CafeStoreURL;
    }

    public void PlayStory()
    {
        Scenes.Load(SceneEnum.Story_City, true);
    }

    public void AddCoin(int value)
    {
        CoinSystem.Instance.AddCoin(value);
    }

    /// <summary>
    /// The market round has ended: its coins are paid by the market and the story counted the
    /// checkpoint on the way there, so nothing is left to keep.
    /// </summary>
    public void OnPlayedMarketGame()
    {
    }
}
