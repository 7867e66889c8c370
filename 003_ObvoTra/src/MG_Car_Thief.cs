/*
 * A thief that switches between States, each tied to a player pose. After a random MinR to MaxR
 * seconds in a state, it shoots if the player stands at that state's pose and otherwise switches
 * state. While the living player stands at a state's pose, _range fills toward FullRangeTime;
 * otherwise it drains. A full range hands this thief to the player's GetOut. The slider and the
 * fill image show the range ratio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MG_Car_Thief : MonoBehaviour
{
    [System.Serializable]
    public class State
    {
        public int SpidyPos;
        public int AnimatorState;
        public GameObject Obj;
    }

    public State[] States;
    public int CurrentState;

    public float MinR;
    public float MaxR;

    public float FullRangeTime = 20f;
    private float _range;
    public Slider _slider;
    public Image _fillImage;
    public Animator _fillImageAnimator;
    public GameObject _fillObj;

    [SerializeField] private AudioSource _shotSfx;
    private bool isDead;

    [SerializeField] private Animator _animator;
    [SerializeField] private Animator _baseAnimator;

 
    void Start()
    {
        isDead = false;
        _range = 0;
        // The integer Random.Range picks a state from 0 to States.Length − 1.
        ShowState(Random.Range(0,States.Length));
    }

    void Update()
    {
        if (isDead)
        {
            return;
        }
        bool isInCar = false;
        // The player counts as in the car at the pose of any state, not only the state being
        // shown.
        for (int i = 0; i < States.Length; i++)
        {
            if (!MG_Car_Spidy.Instance.IsDead && States[i].SpidyPos == MG_Car_Spidy.Instance.CurrentPos())
            {
                isInCar = true;
            }
        }

        if (isInCar)
        {
            // With FullRangeTime 20, the bar fills after 20 seconds at such a pose, and each
            // second away drains one second.
            _range += Time.deltaTime;
            if (_range >= FullRangeTime)
            {
                // Setting isDead here stops Update from filling the bar while the player's kill is
                // pending.
                isDead = true;
                _range = FullRangeTime;
                MG_Car_Spidy.Instance.GetOut(this);
            }
        }
        else
        {
            _range -= Time.deltaTime;
            if (_range < 0)
            {
                _range = 0;
            }
        }
        
        _fillImageAnimator.SetBool("Show",isInCar);
        _slider.value = _range / FullRangeTime;
        _fillImage.fillAmount = _range / FullRangeTime;
    }

    public void ShowState(int index)
    {
        for (int i = 0; i < States.Length; i++)
        {
            States[i].Obj.SetActive(false);
        }

        CurrentState = index;
        _animator.SetInteger("State",States[index].AnimatorState);
        States[index].Obj.SetActive(true);
        StartCoroutine(waitForNext(Random.Range(MinR,MaxR)));
    }

    IEnumerator waitForNext(float x)
    {
        yield return new WaitForSeconds(x);
        if (MG_Car_Spidy.Instance.CurrentPos() == States[CurrentState].SpidyPos)
        {
            Shoot();
        }
        else
        {
            // 1 − CurrentState swaps indices 0 and 1, which fits a States array of two.
            var opSitState = 1 - CurrentState;
            ShowState(opSitState);
        }
    }

    public void Dead()
    {
        isDead = true;
        _animator.SetTrigger("Dead");
        _baseAnimator.SetTrigger("Dead");
        _fillImageAnimator.gameObject.SetActive(false);
        StopAllCoroutines();
        for (int i = 0; i < States.Length; i++)
        {
            States[i].Obj.SetActive(false);
        }
    }

    void Shoot()
    {
        if (isDead)
        {
            return;
        }

        if (!MG_Car_Spidy.Instance.IsDead)
        {
            _shotSfx.Play();
            MG_Car_Cam.Instance.Shot();
            _animator.SetTrigger("Shot");
            MG_Car_Spidy.Instance.Dead();
        }
        // After a shot, the same state is checked again one second later.
        StartCoroutine(waitForNext(1));
    }
}
