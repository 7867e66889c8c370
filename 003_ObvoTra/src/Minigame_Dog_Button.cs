using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the cafenet buttons. MG_Cafenet lights it for a duration; a click while lit raises
/// OnClickEvent.
/// </summary>
public class Minigame_Dog_Button : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _timeFill;

    public event Action OnClickEvent;

    private float _duration;
    private float _timer;
    private bool _isActive;

    public void Active(float duration)
    {
        _duration = duration;
        _timer = 0;
        _isActive = true;
        _button.interactable = true;
        _timeFill.fillAmount = 1;
    }

    public void Deactive()
    {
        _isActive = false;
        _button.interactable = false;
        _timeFill.fillAmount = 0;
    }

    public void OnClick()
    {
        if (_isActive)
        {
            OnClickEvent?.Invoke();
        }
    }

    void Update()
    {
        if (_isActive)
        {
            // Scaled time, as MG_Cafenet's wait for the same duration.
            _timer += Time.deltaTime;
            _timeFill.fillAmount = 1 - Mathf.Clamp01(_timer / _duration);
        }
    }
}
