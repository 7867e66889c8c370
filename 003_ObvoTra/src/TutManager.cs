using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's tutorial: its steps go in order while PlayerPrefs[sceneName] is 0. A step is done
/// only when it is the next one, and then the step after it is shown; when the last is done the
/// flag becomes 1.
/// </summary>
public class TutManager : MonoBehaviour
{
    public static TutManager instance;
    public string sceneName;
    [SerializeField] private Text tutText;
    [SerializeField] private string[] texts;
    private int doneIndex = -1;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        tutText.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt(sceneName, 0) == 0)
        {
            ShowNextText();
        }
    }

    /// <summary>
    /// Shows the step after the last done one.
    /// </summary>
    public void ShowNextText()
    {
        if (doneIndex + 1 < texts.Length)
        {
            tutText.text = texts[doneIndex + 1];
            tutText.gameObject.SetActive(true);
        }
    }

    public void TutIsDone(int index)
    {
        if (index != doneIndex + 1)
        {
            return;
        }
        doneIndex = index;
        if (doneIndex == texts.Length - 1)
        {
            tutText.gameObject.SetActive(false);
            PlayerPrefs.SetInt(sceneName, 1);
            return;
        }
        ShowNextText();
    }
}
