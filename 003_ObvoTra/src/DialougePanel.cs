using UnityEngine;

/// <summary>
/// The order bubble for one action count: where each action's icon goes.
/// </summary>
public class DialougePanel : MonoBehaviour
{
    public Transform[] spriteOrderPositions;
}
