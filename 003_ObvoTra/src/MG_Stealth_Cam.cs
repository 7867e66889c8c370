/*
 * Plays a camera shot, first the optional sound and then the animator's Shot trigger; Instnace
 * returns the object that ran Awake last.
 */
using UnityEngine;

public class MG_Stealth_Cam : MonoBehaviour
{
    static MG_Stealth_Cam _refrence;

    [SerializeField] Animator _animator;

    [SerializeField] AudioSource _shotSfx;

    public static MG_Stealth_Cam Instnace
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

    public void Shot()
    {
        if(_shotSfx !=  null)
        {
            _shotSfx.Play();
        }
        _animator.SetTrigger("Shot");
    }
}
