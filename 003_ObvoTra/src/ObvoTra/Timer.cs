/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace ObvoTra
{
    public class Timer : MonoBehaviour
    {
    }
}
