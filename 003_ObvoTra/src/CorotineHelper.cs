using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour.
/// </summary>
public class CorotineHelper : MonoBehaviour
{
    private static CorotineHelper _refrence;
    public static CorotineHelper Instance => _refrence;

    private void Awake()
    {
        _refrence = this;
    }

    public Coroutine Run(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
}
