using System;
using UnityEngine;
using UnityEngine.UI;

namespace Conversation
{
    /// <summary>
    /// A speaker's picture beside the conversation box, showing one of its faces.
    /// </summary>
    public class ConversationAvatar : MonoBehaviour
    {
        public Image FaceImage;
        public Sprite[] Faces;

        public void Active(RectTransform place, string face)
        {
            transform.SetParent(place, false);
            var sprite = Array.Find(Faces, f => f.name == face);
            if (sprite)
            {
                FaceImage.sprite = sprite;
            }
            gameObject.SetActive(true);
        }

        public void Deactive()
        {
            gameObject.SetActive(false);
        }
    }
}
