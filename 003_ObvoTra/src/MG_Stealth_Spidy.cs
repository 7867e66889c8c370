/*
 * Controls the character the player steers in the stealth mini-game, as a static singleton.
 * Selecting a guard, by click or arrow key, calls Go: the character hides, jumps to that guard's x
 * after _hideTime and reappears. Holding the click on the selected guard lowers the pivot toward
 * _outY until it picks the guard up. A pickup runs the kill cam, removes the guard, leaves a pile
 * in the current room and reports to MG_Stealth. Detect from a guard ends the round after two
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MG_Stealth_Spidy : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance returns whichever MG_Stealth_Spidy woke last.
    /// </summary>
    private static MG_Stealth_Spidy _refrence;
    [SerializeField] private Transform _transform;
    [SerializeField] private Animator _baseAnimator;
    [SerializeField] private Animator _spidyAnimator;
    [SerializeField] private Transform _pivotTransform;
    [SerializeField] private float _hideTime;
    [SerializeField] private float _pickingUpTime;

    [SerializeField] private float _goingOutSpeed;
    [SerializeField] private float _goingHideSpeed;
    [SerializeField] private float _coverY;
    [SerializeField] private float _outY;

    private bool isGoingDown;
    private bool isPickingUp;
    private bool isMoving;
    private bool isOver;
    /// <summary>
    /// r is the index of the selected guard in the current room's m_enemies.
    /// </summary>
    private int r;

    public static MG_Stealth_Spidy Instance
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

    /// <summary>
    /// A rejected call is not queued; the requested x is simply dropped.
    /// </summary>
    public void Go(float x)
    {
        if(isPickingUp)
        {
            return;
        }
        Debug.Log("Go: " + x + ", " + isMoving);
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        Vector3 t = _pivotTransform.localPosition;
        // The pivot snaps to cover height first, so the character is hidden during the jump.
        // Update leaves the pivot alone while isMoving is true.
        t.y = _coverY;
        _pivotTransform.localPosition = t;
        _baseAnimator.SetBool("Hide", true);
        StartCoroutine(waitForHiding(x));
    }

    private IEnumerator waitForHiding(float x)
    {
        // Uses scaled time, like every wait in this class.
        yield return new WaitForSeconds(_hideTime);
        Vector3 t = _transform.position;
        t.x = x;
        _transform.position = t;
        _baseAnimator.SetBool("Hide", false);
        isMoving = false;
    }

    /// <summary>
    /// The isPickingUp check, together with clearing isGoingDown below, limits this to one call per
    /// pickup.
    /// </summary>
    public void PickedUp()
    {
        if(isPickingUp)
        {
            return;
        }


        // The kill cam sets the time scale to 0 while it zooms in. The _pickingUpTime wait below
        // therefore only starts counting after the zoom has finished.
        MG_Stealth.Instance.m_killCam.Active(Randoms[r].GetHead());
        isPickingUp = true;
        // Parenting the guard to the pivot makes it move with the pivot, which Update raises 6
        // units above cover while isPickingUp holds.
        Randoms[r].Transform.SetParent(_pivotTransform);
        isGoingDown = false;
        StartCoroutine(waitForPickingUp());
    }

    private IEnumerator waitForPickingUp()
    {
        yield return new WaitForSeconds(_pickingUpTime);
        // Done keeps Update from lowering onto this guard again. The pile is placed at the guard's
        // x and parented to the room, so it hides with the room.
        Randoms[r].Done();
        Randoms[r].gameObject.SetActive(false);
        Randoms[r].Transform.SetParent(null);
        isPickingUp = false;

        MG_Stealth.Instance.m_killCam.LerpBack();
        GameObject pile = MG_Stealth.Instance.MakePile(Randoms[r].Transform.position.x);
        MG_Stealth.Instance.GetCurrentRoom().SetParent(pile.transform);
        MG_Stealth.Instance.DoneEnemy();
    }

    public void Detect(Vector3 pos)
    {
        // Cancels a pending move or pickup so it cannot complete after detection; isOver then
        // stops Update entirely.
        StopAllCoroutines();
        // A guard to the right of the character triggers DeadL; a guard to the left or at the same
        // x triggers DeadR.
        if (pos.x > _transform.position.x)
        {
            _spidyAnimator.SetTrigger("DeadL");
        }
        else
        {
            _spidyAnimator.SetTrigger("DeadR");
        }

        isOver = true;
        StartCoroutine(waitForDead());
    }

    private IEnumerator waitForDead()
    {
        yield return new WaitForSeconds(2);
        MG_Stealth.Instance.ShowGameOver();
    }

    void Start()
    {
        Go(Randoms[r].Transform.position.x);
    }

    /// <summary>
    /// Read on every use, so it follows whichever room MG_Stealth currently returns.
    /// </summary>
    public MG_Stealth_Enemy[] Randoms
    {
        get
        {
            return MG_Stealth.Instance.GetCurrentRoom().m_enemies;
        }
    }

    public void SetRandom(int i)
    {
        r = i;
        Go(Randoms[r].Transform.position.x);
    }

    private int _clickIndex = -1;
    /// <summary>
    /// While a press is held, further presses are ignored until release. A release always clears
    /// the press, whichever guard sent it. Another guard is chosen only when Go can move there.
    /// </summary>
    public void OnClick(int index, bool active)
    {
        Debug.Log($"OnClick: {index} , active: {active}");
        if (active && _clickIndex != -1) return;
        if (active)
        {
            _clickIndex = index;
            if (r != _clickIndex && !isMoving && !isPickingUp)
                SetRandom(index);
        }
        else
        {
            _clickIndex = -1;
        }
        Debug.Log($"_clickIndex: {_clickIndex}");
    }

    private void Update()
    {
        if(isOver)
        {
            return;
        }
        if(!isMoving)
        {
            // realtimeY raises the rest height by 6 during a pickup, so the carried guard is
            // lifted.
            float realtimeY = 0f;
            if (isPickingUp)
            {
                realtimeY = 6f;
            }
            Vector3 pos = _pivotTransform.localPosition;
            if (isGoingDown && !Randoms[r].IsDone())
            {
                // Lerp by Time.deltaTime times speed closes a fixed share of the gap each frame.
                // With speed 5 at 50 frames per second that share is 10%, so the pivot slows as it
                // nears _outY. PickedUp fires once the pivot is within 1 unit of _outY.
                pos.y = Mathf.Lerp(pos.y, _outY, Time.deltaTime * _goingOutSpeed);

                if (Mathf.Abs(pos.y - _outY) < 1)
                {
                    PickedUp();
                }
            }
            else
            {
                pos.y = Mathf.Lerp(pos.y, _coverY + realtimeY, Time.deltaTime * _goingHideSpeed);
            }
            _pivotTransform.localPosition = pos;
        }
        // Arrow keys cycle r with wraparound. With 3 guards, right from index 2 goes to 0 and left
        // from 0 goes to 2. Like Go, they wait for a move or a pickup to finish, so r stays the
        // guard that the player is under or carries.
        if (Input.GetKeyDown(KeyCode.RightArrow) && !isMoving && !isPickingUp)
        {
            r++;
            if (r > Randoms.Length - 1)
            {
                r = 0;
            }
            Go(Randoms[r].Transform.position.x);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow) && !isMoving && !isPickingUp)
        {
            r--;
            if (r < 0)
            {
                r = Randoms.Length - 1;
            }
            Go(Randoms[r].Transform.position.x);
        }

        if (!isPickingUp)
        {
            // Holding a click on the selected guard sets isGoingDown. Releasing it, or selecting
            // another guard, lets the pivot rise back to cover. The value stays frozen during a
            // pickup.
            isGoingDown = _clickIndex == r;
        }
    }
}
