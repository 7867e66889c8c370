/*
 * Spins every wheel about Z at _rotateSpeed degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class MG_Car_Car : MonoBehaviour
{
    [SerializeField] private Transform[] _wheels;
    [SerializeField] private float _rotateSpeed;

    public void Update()
    {
        for (int i = 0; i < _wheels.Length; i++)
        {
            _wheels[i].Rotate(0,0,_rotateSpeed*Time.deltaTime);
        }
    }
}
