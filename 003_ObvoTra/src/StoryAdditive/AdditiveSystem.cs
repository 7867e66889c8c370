/*
 * Shows one additive scene at a time over the story. Show loads the scene and hides the black
 * loading screen, and the scene's AdditiveBase registers itself as CurrentObject. Hide covers the
 * screen again before it destroys the scene root and reports the result to the stored callback.
 */
using UnityEngine;
using System;
using EltaRen.Story;

namespace StoryAdditive
{
    public class AdditiveSystem : MonoBehaviour
    {
        private static AdditiveSystem _refrence;
        public static AdditiveSystem Instance { get { return _refrence; } }

        public AdditiveBase CurrentObject;
        private Action<bool> _onEnd;
        private string _endTextLoading;

        private void Awake()
        {
            _refrence = this;
        }

        internal void AdditivieBaseLoaded(AdditiveBase ab)
        {
            CurrentObject = ab;
        }
        public bool IsShowing;
        public void Show(string sceneName, string endTextLoading, Action<bool> onEnd = null)
        {
            // A second Show while a scene is open is ignored, along with its callback.
            if (IsShowing) return;
            // A null onEnd keeps any callback already stored.
            if (onEnd != null)
            {
                _onEnd = onEnd;
            }
            _endTextLoading = endTextLoading;
            IsShowing = true;
            ObvoTra.Extensions.Scenes.LoadAdditive(sceneName);
            Story_GamePlay.Instance.BlackLoading.Hide(null);
        }

        public void Hide(AdditiveBase so, bool isDone = false)
        {
            // Destruction waits for the loading-screen callback, so the scene is removed while the
            // screen is covered; onEnd runs once and is then cleared.
            Story_GamePlay.Instance.BlackLoading.Show(_endTextLoading, () =>
            {
                Destroy(so.MyGameObject);
                IsShowing = false;
                if (_onEnd != null)
                {
                    _onEnd(isDone);
                    _onEnd = null;
                }
            });
        }

        /// <summary>
        /// Removes the current scene at once, with no loading screen and without calling onEnd.
        /// </summary>
        public void KillAllAdditives()
        {
            if (IsShowing)
            {
                if (CurrentObject != null)
                {
                    Destroy(CurrentObject.MyGameObject);
                }
                IsShowing = false;
                _onEnd = null;
            }
        }
    }
}
