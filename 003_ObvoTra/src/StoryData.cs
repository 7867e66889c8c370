using UnityEngine;

/// <summary>
/// Keeps the story's place: the checkpoint of the episode that plays next, on the device between runs.
/// </summary>
public class StoryData : MonoBehaviour
{
    static StoryData _refrence;
    public static StoryData Instance { get { return _refrence; } }

    public int Episode = 1;

    private void Awake()
    {
        _refrence = this;
    }

    public int CheckPoint
    {
        get { return UserData.GetInt("Story_CheckPoint", 0); }
        private set { UserData.SetInt("Story_CheckPoint", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Moves on to the next checkpoint and reports it; with playNow the story plays on from there at once.
    /// </summary>
    public void ReachCheckPoint(bool playNow)
    {
        CheckPoint++;
        if (EventCollector.Instance)
        {
            EventCollector.Instance.ReachCheckPoint(Episode, CheckPoint);
        }
        if (playNow)
        {
            MainManager.Instance.PlayStory();
        }
    }
}
