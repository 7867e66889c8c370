/*
 * Moves the object's transform each frame from the arrow keys held, at speed units per second, and
 * does nothing while CanMove is false.
 */
using UnityEngine;

/// <summary>
/// Moves the player with the arrow keys while CanMove.
/// </summary>
public class Mover : MonoBehaviour
{
    [SerializeField] private float speed = 4;

    public bool CanMove { get; set; } = true;

    private void Update()
    {
        if (!CanMove)
        {
            return;
        }
        Vector3 direction = Vector3.zero;
        if (Input.GetKey(KeyCode.RightArrow)) direction.x += 1;
        if (Input.GetKey(KeyCode.LeftArrow)) direction.x -= 1;
        if (Input.GetKey(KeyCode.UpArrow)) direction.y += 1;
        if (Input.GetKey(KeyCode.DownArrow)) direction.y -= 1;
        // Opposite keys cancel, so Right with Left gives x 0. Right with Up gives (1,1), about
        // 1.41 × speed per second, because direction is not normalized.
        transform.position += direction * speed * Time.deltaTime;
    }
}
