using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// Client settings shared by the ObvoTra calls.
    /// </summary>
    public class Info : MonoBehaviour
    {
        private static Info _refrence;
        public static Info Instance => _refrence;

        public bool DebugInfoLog = false;

        private void Awake()
        {
            _refrence = this;
        }
    }
}
