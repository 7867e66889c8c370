/*
 * A camera hook that keeps the last awakened instance as Instance and plays the "Shot" trigger
 * when Shot is called.
 */
using UnityEngine;

public class MG_Car_Cam : MonoBehaviour
{
    private static MG_Car_Cam _refrence;
    [SerializeField] private Animator _animator;

 
    public static MG_Car_Cam Instance
    {
        get => _refrence;
    }
    

    void Awake()
    {
        _refrence = this;
    }

    public void Shot()
    {
        _animator.SetTrigger("Shot");
    }
}
