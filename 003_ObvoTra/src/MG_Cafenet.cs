/*
 * Runs a reaction minigame. Init resets the light, the panel and the buttons, wires both button
 * handlers, and starts the first move three seconds later. Each move lights a random button for a
 * random time and slows time to a tenth. A press in time counts a success, and a timeout counts a
 * wrong move. Both go to CheckForNext, which ends in Win or Lose or starts the next move after
 * half a second to a second. Two sliders show progress toward _winCount successes and toward
 * _loseCount wrong moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StoryAdditive;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MG_Cafenet : AdditiveBase
{
    [Serializable]
    public class Move
    {
        public string Name;
        public Minigame_Dog_Button Button;
        public MoveType MoveType;
    }
    public enum MoveType { Sefr, Yek }
    
    [SerializeField] private SpriteRenderer _light;
    [SerializeField] private Animator _animator;
    [SerializeField] private Color _loseColor;
    [SerializeField] private Color _normalColor;
    [SerializeField] private Color _winColor;
    [SerializeField] private Color _wrongColor;
    [SerializeField] private float _minTime;
    [SerializeField] private float _maxTime;
    [Space]
    [SerializeField] private int _winCount;
    [SerializeField] private int _successMove;
    [SerializeField] private int _loseCount;
    [SerializeField] private int _wrongMove;
    [Space] 
    [SerializeField] private GameObject _gameOver;

    [SerializeField] private Slider _winSlider;
    [SerializeField] private Slider _loseSlider;

    
    public Move[] Moves;

    private Coroutine _waitForMoveCoroutine;
    private int _currentMove;


    public void RefreshSlider()
    {
        // For example, 2 of 5 successes gives 0.4. One of 3 wrong moves leaves the lose slider at
        // 1 − 0.333 ≈ 0.667, so it empties as mistakes add up. _winCount and _loseCount must be
        // above zero.
        _winSlider.value = (float)_successMove / _winCount;
        _loseSlider.value = (1-((float)_wrongMove / _loseCount));
    }
    public override void Init()
    {
        base.Init();
        
        SetLightColor(_normalColor);
        _gameOver.SetActive(false);
        
        // Only the first two Moves get handlers, so Moves needs at least two entries.
        Moves[0].Button.Deactive();
        Moves[0].Button.OnClickEvent += Button0_OnClickEvent;
        Moves[1].Button.Deactive();
        Moves[1].Button.OnClickEvent += Button1_OnClickEvent;


        Invoke(nameof(startingPlay),3);
        RefreshSlider();
    }

    void startingPlay()
    {
        StartMove();
    }

    private void Button0_OnClickEvent()
    {
        Time.timeScale = 1;

        Moves[0].Button.Deactive();

        // Stops the timeout so the same move is not also counted as a wrong move.
        StopCoroutine(_waitForMoveCoroutine);
        _waitForMoveCoroutine = null;
        
        _successMove++;
        RefreshSlider();
        SetLightColor(_winColor);
        CheckForNext();
    }

    private void Button1_OnClickEvent()
    {
        Time.timeScale = 1;
        Moves[1].Button.Deactive();

        StopCoroutine(_waitForMoveCoroutine);
        _waitForMoveCoroutine = null;
        
    
        _successMove++;
        RefreshSlider();
        SetLightColor(_winColor);
        CheckForNext();
        
    }

    public void StartMove()
    {
        SetLightColor(_normalColor);
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to
        // Moves.Length − 1; with two moves it is 0 or 1.
        _currentMove = Mathf.CeilToInt(Random.Range(0, Moves.Length ));
        var duration = Random.Range(_minTime,_maxTime);
        Moves[_currentMove].Button.Active(duration);
        _waitForMoveCoroutine = StartCoroutine(_waitForMove(duration));
    }

    IEnumerator _waitForMove(float time)
    {
        // WaitForSeconds runs on scaled time, so at 0.1 a duration of 2 seconds lasts about 20
        // real seconds.
        Time.timeScale =.1f;
        yield return new WaitForSeconds(time);
        Time.timeScale = 1;
        
        Moves[_currentMove].Button.Deactive();
        
        _wrongMove++;
        RefreshSlider();
        SetLightColor(_wrongColor);
        CheckForNext();
    }

    public void CheckForNext()
    {
        if (_successMove >= _winCount)
        {
            Win();
            return;
        }

        if (_wrongMove >= _loseCount)
        {
            Lose();
            return;
        }

        Invoke(nameof(StartMove),Random.Range(.5f,1));
    }

    public void Win()
    {
        SetLightColor(_winColor);
        _animator.SetTrigger("Win");
    }

    public void Lose()
    {
        SetLightColor(_loseColor);
        _animator.SetTrigger("Lose");
        Invoke(nameof(showGameOver),2);
    }

    void showGameOver()
    {
        _gameOver.SetActive(true);

    }
    
    public void OnContinueClick()
    {
        
    }

    public void SetLightColor(Color c)
    {
        _light.color = c;
    }
}
