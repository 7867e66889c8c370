/*
 * Opening the options panel shows the version line and sets both toggles from MainManager's mute
 * flags. Each toggle click writes the inverted value back and refreshes the audio mixer. The
 * credits button opens Menu's credits window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_Options : MonoBehaviour
{
    [SerializeField] GameObject _obj;
    [SerializeField] Text _versionText;
    [SerializeField] Toggle _musicToggle, _dialogueToggle;
    public void Active()
    {
        _obj.SetActive(true);
        // Shows the app version followed by the ObvoTra.Core ID.
        _versionText.text = "Version: " + Application.version + " - " + ObvoTra.Core.Instance.ID;

        // A toggle is on when that sound plays, so it holds the inverse of the mute flag.
        _musicToggle.isOn = !MainManager.Instance.AudioVolume_Musics_Mute;
        _dialogueToggle.isOn = !MainManager.Instance.AudioVolume_Dialogues_Mute;
    }
    public void Deactive()
    {
        _obj.SetActive(false);
    }
    public void OnMusicToggleClick()
    {
        MainManager.Instance.AudioVolume_Musics_Mute = !_musicToggle.isOn;
        MainManager.Instance.RefreshAudioMixer();
    }
    public void OnDialoguesToggleClick()
    {
        MainManager.Instance.AudioVolume_Dialogues_Mute = !_dialogueToggle.isOn;
        MainManager.Instance.RefreshAudioMixer();
    }
    public void OnCreditsClick()
    {
        Menu.Instance.ShowCredits();
    }
}
