using UnityEngine;

public class MiniGameTurorial : MonoBehaviour
{
    [SerializeField] private GameObject _obj;

    
    void Start()
    {
        // Time freezes one second in, letting the scene play briefly before the tutorial pauses
        // it.
        Invoke(nameof(freezeTime),1);
    }

    void freezeTime()
    {
        Time.timeScale = 0;
    }

    public void Ok()
    {
        _obj.SetActive(false);
        // Ok closes the tutorial, drops a freeze still pending and sets time back to normal.
        CancelInvoke(nameof(freezeTime));
        Time.timeScale = 1;
    }
}
