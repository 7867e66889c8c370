/*
 * Drives one guard in the stealth mini-game. It alternates between facing its main direction and
 * looking back on two timers, and stops for good once its sight trigger spots the player. On
 * detection it plays the shot animation and notifies MG_Stealth_Spidy and the camera. Clicks on
 * the guard are raised as OnClick with the index its room assigned in Active. MG_Stealth_Spidy
 * reads IsDone, GetHead and Transform during a pickup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MG_Stealth_Enemy : MonoBehaviour
{
    [SerializeField] private GameObject m_obj;
    [SerializeField] private Transform m_transform;
    [SerializeField] private Animator m_animator;
    [SerializeField] private Animator m_eyeSightAnimator;
    [SerializeField] private Transform m_eyeTransform;
    [SerializeField] private Transform m_headTransform;
    [SerializeField] private MG_Stealth_EnemySight m_sight;

    private bool isDone;

    [Header("Settings")]
    public bool MainRight;
    public float OnMainTime;
    public float OnBackTime;

    public event Action<int,bool> OnClick;
    private bool isBack;
    private float timer;
    private bool isShot;
    private float mainScale = 1f;
    public bool IsDone()
    {
        return isDone;
    }
    public Transform GetHead()
    {
        return m_headTransform;
    }
    public Transform Transform
    {
        get
        {
            return m_transform;
        }
    }

    /// <summary>
    /// Keeps the editor preview facing the chosen side. The x scale keeps its size and takes the
    /// sign of MainRight, so a scale of 2 becomes -2 when MainRight is false.
    /// </summary>
    private void OnValidate()
    {
        if(MainRight)
        {
            mainScale = 1f;
        }
        else
        {
            mainScale = -1f;
        }
        Vector3 t = m_transform.localScale;
        t.x = Mathf.Abs(t.x) * mainScale;
        m_transform.localScale = t;
    }

    void Start()
    {
        if (MainRight)
        {
            mainScale = 1f;
        }
        else
        {
            mainScale = -1f;
        }
        Vector3 t = m_transform.localScale;
        t.x = Mathf.Abs(t.x) * mainScale;
        m_transform.localScale = t;

        // Start repeats the OnValidate flip for play mode and then subscribes to detection.
        m_sight.OnDetect += M_sight_OnDetect;
    }

    private int _index;
    public void Active(int index)
    {
        _index = index;
        m_obj.SetActive(true);
    }

    public void Deactive()
    {
        m_obj.SetActive(false);
    }

    /// <summary>
    /// isShot freezes Update, so the guard stops turning after it has fired.
    /// </summary>
    private void M_sight_OnDetect()
    {
        isShot = true;
        m_animator.SetTrigger("Shot");
        MG_Stealth_Spidy.Instance.Detect(m_transform.position);
        MG_Stealth_Cam.Instnace.Shot();
    }

    private void GoMain()
    {
        isBack = false;
        m_animator.SetBool("LookBack", false);
        m_eyeSightAnimator.SetBool("Back", false);
        timer = 0f;
        // Each turn disables the sight collider for half a second and then enables it again.
        StartCoroutine(waitForActiveCollider(0.5f));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so this gap lasts longer while the kill cam holds the
    /// time scale at 0.
    /// </summary>
    private IEnumerator waitForActiveCollider(float wait)
    {
        m_sight.SetActive(false);
        yield return new WaitForSeconds(wait);
        m_sight.SetActive(true);
    }

    private void GoBack()
    {
        isBack = true;
        m_animator.SetBool("LookBack", true);
        m_eyeSightAnimator.SetBool("Back", true);
        timer = 0f;
        StartCoroutine(waitForActiveCollider(0.5f));
    }

    public void OnClickDown()
    {
        Debug.Log("OnClickDown");
        // OnClickDown and OnClickUp report press and release with the same index, and
        // MG_Stealth_Room passes both on to MG_Stealth_Spidy.OnClick.
        OnClick?.Invoke(_index, true);
    }

    public void OnClickUp()
    {
        Debug.Log("OnClickUp");
        OnClick?.Invoke(_index, false);
    }

    public void Done()
    {
        isDone = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isShot)
        {
            return;
        }
        // timer counts scaled seconds since the last turn. With OnMainTime 3 and OnBackTime 2, the
        // guard faces main for just over 3 s, then looks back for just over 2 s, and repeats.
        timer += Time.deltaTime;
        if (isBack)
        {
            if (timer > OnBackTime)
            {
                GoMain();
            }
        }
        else
        {
            if (timer > OnMainTime)
            {
                GoBack();
            }
        }
    }

}
