using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the cafenet buttons. MG_Cafenet lights it for a duration and times the round itself; a click
/// while lit raises OnClickEvent.
/// </summary>
public class Minigame_Dog_Button : MonoBehaviour
{
    [SerializeField] private Button _button;

    public event Action OnClickEvent;

    public void Active(float duration)
    {
        _button.interactable = true;
    }

    public void Deactive()
    {
        _button.interactable = false;
    }

    public void OnClick()
    {
        OnClickEvent?.Invoke();
    }
}
