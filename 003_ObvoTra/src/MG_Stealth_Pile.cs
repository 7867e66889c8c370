/*
 * Moves the pile to a given x at its serialized height y, with z set to zero.
 */
using UnityEngine;

public class MG_Stealth_Pile : MonoBehaviour
{
    [SerializeField] private Transform _transform;
    [SerializeField] private float y;
    public void Active(float x)
    {
        _transform.position = new Vector3(x, y, 0);
    }

}
