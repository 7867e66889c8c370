/*
 * Plays a random voice clip for a customer event, choosing the clip set by its Type.
 */
using System;
using UnityEngine;

namespace FastFood
{
    public class CustomerVoice : MonoBehaviour
    {
        [Serializable]
        public class AudioPart
        {
            public string Name;
            public Type Type;
            public AudioClip[] Clips;
            public int Last;


            /// <summary>
            /// Redraws up to about fifty times to avoid repeating the Last index; with a single
            /// clip the loop gives up and plays that clip again. Last is stored for the next call.
            /// </summary>
            public AudioClip GetClip()
            {
                int r = UnityEngine.Random.Range(0, Clips.Length);
                int i = 0;
                while (r == Last)
                {
                    i++;
                    r = UnityEngine.Random.Range(0, Clips.Length);
                    if (i > 50) break;
                }
                Last = r;
                return Clips[r];
            }

        }


        public enum Type
        {
            Start, EndOfOrder, Leave
        }

        public AudioPart[] Parts;
        public AudioSource Source;

        /// <summary>
        /// Each part with the given type sets and plays its clip, so with several matches the last
        /// one is heard; with no match nothing plays.
        /// </summary>
        public void PlayPart(Type type)
        {
            for (int i = 0; i < Parts.Length; i++)
            {
                if (Parts[i].Type == type)
                {
                    Source.clip = Parts[i].GetClip();
                    Source.Play();
                }
            }
        }
    }
}
