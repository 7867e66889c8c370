// Stands in for the SDKs' own way of answering on Unity's main thread: a hidden object that runs
// their coroutines, so the callbacks of the stand-ins (RestClient, PlayFab, billing, promotion)
// come on the engine's frame loop as the SDKs' do.
using System;
using System.Collections;
using UnityEngine;

namespace Proyecto26
{
    internal class StaticCoroutine : MonoBehaviour
    {
        private static StaticCoroutine _runner;

        internal static MonoBehaviour Run(IEnumerator routine)
        {
            if (_runner == null)
            {
                var go = new GameObject("SDK stand-ins");
                DontDestroyOnLoad(go);
                _runner = go.AddComponent<StaticCoroutine>();
            }
            _runner.StartCoroutine(routine);
            return _runner;
        }

        /// <summary>Calls done on a later frame, or after that many seconds; returns the object it waits on.</summary>
        internal static MonoBehaviour Later(Action done, float seconds = 0)
        {
            return Run(later(done, seconds));
        }

        private static IEnumerator later(Action done, float seconds)
        {
            yield return null;
            if (seconds > 0)
                yield return new WaitForSeconds(seconds);
            done();
        }
    }
}
