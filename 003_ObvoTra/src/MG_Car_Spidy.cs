/*
 * Controls the player character, which moves between fixed poses by button or arrow key and eases
 * toward the current pose each frame. A move counts, and plays a jump, only when it changes the
 * index, which is clamped between 0 and the last pose. Dead shows MG_Car's game over two seconds
 * later. GetOut, called by a thief, kills that thief after half a second and counts a win half a
 * second after that. Two wins end the minigame as done and resume the story.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StoryAdditive;


public class MG_Car_Spidy : MonoBehaviour
{
    private static MG_Car_Spidy _refrence;
    [SerializeField] private Transform _transform;
    [SerializeField] private Transform[] _poses;
    [SerializeField] private Animator _pivotAnimator;
    [SerializeField] private Animator _characterAnimator;
    [SerializeField] private AudioSource _sfx;

    private bool isKilling;
    
    private int win;
    private bool isDead;
    private int currentPos;

   
    public static MG_Car_Spidy Instance
    {
        get => _refrence;
    }
  
    void Awake()
    {
        _refrence = this;
    }

    public bool IsDead
    {
        // Also true while a kill is running, so input is blocked and the thief's range and shots
        // ignore the player.
        get => isDead || isKilling;
    }

    public int CurrentPos()
    {
        return currentPos;
    }

    void Jump()
    {
        _sfx.Play();
        _pivotAnimator.SetTrigger("Jump");
        _characterAnimator.SetTrigger("Jump");
    }

    public void Dead()
    {
        isDead = true;
        _characterAnimator.SetTrigger("Dead");
        StartCoroutine(waitForDead());
    }

    IEnumerator waitForDead()
    {
        yield return new WaitForSeconds(2);
        MG_Car.Instance.ShowGameOver();
    }

    public void OnRightClick()
    {
        if (IsDead || isKilling)
        {
            return;
        }
        var lastPose = currentPos;
        currentPos++;
        // For example, with three poses, a right move at index 2 stays at 2 and plays no jump.
        if (currentPos > _poses.Length-1)
        {
            currentPos = _poses.Length-1;
        }

        if (lastPose != currentPos)
        {
            Jump();
        }
        
    }

    public void OnLeftClick()
    {
        if (IsDead || isKilling)
        {
            return;
        }
        var lastPose = currentPos;
        currentPos--;
        if (currentPos < 0)
        {
            currentPos = 0;
        }
        
        if (lastPose != currentPos)
        {
            Jump();
        }
    }

    public void GetOut(MG_Car_Thief theif)
    {
        // isKilling blocks all input until waitForKilling clears it.
        isKilling = true;
        _pivotAnimator.SetTrigger("Jump");
        _characterAnimator.SetTrigger("Jump");
        StartCoroutine(waitForKilling(theif));
    }

    IEnumerator waitForKilling(MG_Car_Thief theif)
    {
        yield return new WaitForSeconds(.5f);
        theif.Dead();
        yield return new WaitForSeconds(.5f);
        isKilling = false;
        win++;
        // win is kept across thieves, so the second kill ends the minigame.
        if (win >= 2)
        {
            MG_Car.Instance.EndAdditive(true);
            MainManager.Instance.PlayStory();
        }
    }

    void Update()
    {
        
        // Each frame covers 6 × deltaTime of the remaining distance, which is about 10% at 60 fps.
        _transform.position = Vector3.Lerp(_transform.position, _poses[currentPos].position, Time.deltaTime * 6);
        _transform.rotation = Quaternion.Lerp(_transform.rotation, _poses[currentPos].rotation, Time.deltaTime * 6);

        // The arrow keys repeat the logic of OnRightClick and OnLeftClick, with their dead check.
        if (IsDead || isKilling)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            var lastPose = currentPos;
            currentPos++;
            if (currentPos > _poses.Length-1)
            {
                currentPos = _poses.Length-1;
            }
            
            if (lastPose != currentPos)
            {
                Jump();
            }
           
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            var lastPose = currentPos;
            currentPos--;
            if (currentPos < 0)
            {
                currentPos = 0;
            }
            
            if (lastPose != currentPos)
            {
                Jump();
            }

        }
    }
}
