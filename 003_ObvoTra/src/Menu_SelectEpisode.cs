using UnityEngine;

/// <summary>
/// The episode page of the menu.
/// </summary>
public class Menu_SelectEpisode : MonoBehaviour
{
    [SerializeField] GameObject _obj;

    public void Deactive()
    {
        _obj.SetActive(false);
    }
}
