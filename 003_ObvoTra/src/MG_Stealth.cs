/*
 * Drives a room-by-room stealth minigame. Init hides every room, then behind a one-second black
 * fade it activates the current room and resets the enemy counter. Each DoneEnemy call counts one
 * enemy; when the room's enemy total is reached, the next room is shown behind the same fade.
 * Clearing the last room ends the additive as done, which records the success event and, if set, a
 * checkpoint. Game over freezes time and offers a skip once PlayCountNumber, a PlayerPrefs counter
 * raised on every Init, reaches 2.
 */
using UnityEngine;
using GameEvents;

public class MG_Stealth : StoryAdditive.AdditiveBase
{
    /// <summary>
    /// Instance returns whichever object ran Awake last.
    /// </summary>
    private static MG_Stealth _refrence;
    public MG_Stealth_Room[] Rooms;
    public Mg_KillCam m_killCam;
    [SerializeField] MG_Stealth_Pile _pilePrefab;
    [SerializeField] Animator _blackPage;
    public int CurrentRoomIndex;
    public int CurrentEnemy;
    [SerializeField] string SuccesEvent;
    [SerializeField] bool ReachCheckPoint;
    [SerializeField] bool RefreshEnv;
    [SerializeField] GameObject _gameOverObj, _skipGameObj;

    public string SaveName;

    public static MG_Stealth Instance
    {
        get
        {
            return _refrence;
        }
    }

    private void Awake()
    {
        _refrence = this;
    }

    public int PlayCountNumber
    {
        get
        {
            // GetInt returns 0 for an unset key, so the first Init stores 1.
            return PlayerPrefs.GetInt(SaveName);
        }
        set
        {
            PlayerPrefs.SetInt(SaveName, value);
        }
    }

    public override void Init()
    {
        base.Init();
        foreach (var room in Rooms)
        {
            room.Deactive();
        }

        // The room switch runs after the 1 s fade-in, so Init returns right away and the lines
        // after this call run first.
        ShowBlackPage(() =>
        {
            CurrentEnemy = 0;
            MG_Stealth_Spidy.Instance.SetRandom(0);
            GetCurrentRoom().Active();

            HideBlackPage(() =>
            {
            });
        });

        Debug.Log("Init");
        _gameOverObj.SetActive(false);
        PlayCountNumber++;
    }
    public void ShowGameOver()
    {
        // Time scale 0 also freezes waitForShow, which uses scaled time; GoOut and OnSkipClick set
        // it back to 1.
        Time.timeScale = 0f;
        _gameOverObj.SetActive(true);

        // The first Init stores 1, so no skip is offered; the second stores 2, and the skip
        // appears.
        if(PlayCountNumber >= 2)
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
        Time.timeScale = 1f;
        // isDone is false here, so no success event or checkpoint is recorded.
        EndAdditive(false);
        MainManager.Instance.PlayStory();
    }
    public void OnSkipClick()
    {
        Time.timeScale = 1f;
        EndAdditive(true);
        MainManager.Instance.PlayStory();
    }
    public override void EndAdditive(bool isDone = false)
    {
        base.EndAdditive(isDone);

        if (isDone)
        {
            // The event is added only if it does not exist yet.
            if (!EventManager.Instance.IsExistEvent(SuccesEvent))
            {
                EventManager.Instance.AddEvent(SuccesEvent, false);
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

    public MG_Stealth_Room GetCurrentRoom()
    {
        // CurrentRoomIndex must stay within Rooms; OnDoneRoom only increments it while it is below
        // the last index.
        return Rooms[CurrentRoomIndex];
    }

    public GameObject MakePile(float x)
    {
        var n = Instantiate(_pilePrefab);
        n.Active(x);
        return n.gameObject;
    }

    public void DoneEnemy()
    {
        CurrentEnemy++;
        // A room with 3 enemies moves on at the third call.
        if (CurrentEnemy >= GetCurrentRoom().m_enemies.Length)
        {
            OnDoneRoom();
        }
    }

    public void OnDoneRoom()
    {
        // The last room ends the game at once, without the fade.
        if (CurrentRoomIndex >= Rooms.Length - 1)
        {
            EndAdditive(true);
            return;
        }
        ShowBlackPage(() =>
        {
            GetCurrentRoom().Deactive();
            CurrentRoomIndex++;
            CurrentEnemy = 0;
            MG_Stealth_Spidy.Instance.SetRandom(0);
            GetCurrentRoom().Active();

            HideBlackPage(() =>
            {
            });
        });
    }

    public void ShowBlackPage(System.Action end)
    {
        _blackPage.SetBool("Show", true);
        StartCoroutine(waitForShow(1, end));
    }

    public void HideBlackPage(System.Action end)
    {
        _blackPage.SetBool("Show", false);
        StartCoroutine(waitForShow(1, end));
    }

    /// <summary>
    /// Waits w seconds of scaled time, then invokes the callback if one was given.
    /// </summary>
    System.Collections.IEnumerator waitForShow(float w, System.Action _end)
    {
        yield return new WaitForSeconds(w);
        _end?.Invoke();
    }
}
