/*
 * Drives a car minigame built on AdditiveBase. Init hides the game-over panel and counts this play
 * in PlayerPrefs under SaveName. ShowGameOver pauses time and offers a skip button from the second
 * play on. GoOut and OnSkipClick restore time, end the additive and resume the story. Only an end
 * marked as done records SuccesEvent, an optional checkpoint and an optional story refresh.
 */
using UnityEngine;
using StoryAdditive;
using UnityEngine.Serialization;

public class MG_Car : AdditiveBase
{
    /// <summary>
    /// Set in Awake, so Instance returns the last MG_Car that woke.
    /// </summary>
    private static MG_Car _refrence;
    [SerializeField] private string SuccesEvent;
    [SerializeField] private bool ReachCheckPoint;
    [SerializeField] private bool RefreshEnv;

    [SerializeField] private GameObject _gameOverObj;

    [SerializeField] private GameObject _skipGameObj;

    public string SaveName;

    public static MG_Car Instance
    {
        get => _refrence;
    }


    void Awake()
    {
        _refrence = this;
    }


    public int PlayCountNumber
    {
        get => PlayerPrefs.GetInt(SaveName);
        set => PlayerPrefs.SetInt(SaveName, value);
    }

    public override void Init()
    {
        _gameOverObj.SetActive(false);
        base.Init();
        PlayCountNumber++;
    }


    public void ShowGameOver()
    {
        Time.timeScale = 0;
        _gameOverObj.SetActive(true);

        // The first play gives a count of 1 and no skip button; from the second play on, the skip
        // button shows.
        if (PlayCountNumber >= 2)
        {
            _skipGameObj.SetActive(true);
        }
        else
        {
            _skipGameObj.SetActive(false);
        }
    }

    public void GoOut()
    {
        Time.timeScale = 1;
        EndAdditive();
        MainManager.Instance.PlayStory();
    }

    public void OnSkipClick()
    {
        Time.timeScale = 1;
        EndAdditive(true);
        MainManager.Instance.PlayStory();
    }

    public override void EndAdditive(bool isDone=false)
    {
        base.EndAdditive(isDone);
        if (isDone)
        {
            if (!GameEvents.EventManager.Instance.IsExistEvent(SuccesEvent))
            {
                GameEvents.EventManager.Instance.AddEvent(SuccesEvent, false);
            }

            if (ReachCheckPoint)
            {
                StoryData.Instance.ReachCheckPoint(false);
            }
            
            if (RefreshEnv)
            {
                MainManager.Instance.PlayStory();
            }
        }
    }
}
