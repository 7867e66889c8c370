using UnityEngine;

/// <summary>
/// Base of the scripts that run a scene.
/// </summary>
public class SceneController : MonoBehaviour
{
    protected virtual void Start()
    {
    }
}
