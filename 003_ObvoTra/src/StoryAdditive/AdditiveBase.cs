/*
 * Base for a scene loaded on top of the story. On Start it registers with AdditiveSystem when one
 * exists, and EndAdditive asks AdditiveSystem to close it.
 */
using ObvoTra.Extensions;
using UnityEngine;

namespace StoryAdditive
{
    public class AdditiveBase : MonoBehaviour
    {
        public GameObject MyGameObject;
        public Camera MyCamera;

        private void Start()
        {
            Init();
        }

        public virtual void Init()
        {
            if (AdditiveSystem.Instance)
            {
                AdditiveSystem.Instance.AdditivieBaseLoaded(this);
            }
        }

        public virtual void EndAdditive(bool isDone = false)
        {
            AdditiveSystem.Instance.Hide(this, isDone);
        }
        /// <summary>
        /// A call with no argument picks this overload, which closes the scene as not done.
        /// </summary>
        public virtual void EndAdditive()
        {
            AdditiveSystem.Instance.Hide(this, false);
        }
    }
}
