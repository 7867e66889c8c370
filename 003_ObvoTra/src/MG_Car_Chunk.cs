/*
 * Scrolls a road chunk along X each frame. Once its end passes the deactivate point, the chunk
 * jumps to its friend chunk's end, so paired chunks leapfrog into an endless strip.
 */
using UnityEngine;

public class MG_Car_Chunk : MonoBehaviour
{
    [SerializeField] private Transform _transform;
    [SerializeField] private Transform _end;
    [SerializeField] private MG_Car_Chunk _friend;
    [SerializeField] private Transform _deactivePointTransform;
    [SerializeField] private float _speed;

    public Vector3 GetEnd()
    {
        return _end.position;
    }

    public void GoBack()
    {
        _transform.position = _friend.GetEnd();
    }
    
    void Update()
    {
        _transform.Translate(_speed*Time.deltaTime,0,0);

        if (_end.position.x <= _deactivePointTransform.position.x)
        {
            GoBack();
        }
        
    }
}
