/*
 * Plays a random clip for a dialogue type from the first matching entry. Whether it plays depends
 * on a percent chance and on whether another clip is still playing.
 */
using System;
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private DialogueAudio[] dialouges;

    private AudioClip lastClip;

    public void PlayDialogue(AudioDialogueType dialogueType)
    {
        for (int i = 0; i < dialouges.Length; i++)
        {
            if (dialouges[i].dialogueType == dialogueType)
            {
                // dialogueChance is a percent. The roll covers 0 to 99, so 30 plays on 30 of 100
                // values, 100 always plays and 0 never does.
                if (UnityEngine.Random.Range(0, 100) >= dialouges[i].dialogueChance)
                    break;
                if (audioSource.isPlaying)
                {
                    // A playing clip blocks the new one unless force is set, in which case the
                    // playing clip is cut off.
                    if(!dialouges[i].force)
                    {
                        break;
                    }
                    audioSource.Stop();
                }

                var randomIndex = UnityEngine.Random.Range(0, dialouges[i].dialogueClips.Length);

                // Rerolls until the clip differs from the last one played, which needs at least
                // two clips to end. lastClip is shared across all dialogue types.
                if(lastClip != null && dialouges[i].dialogueClips.Length > 1)
                {
                    if (dialouges[i].dialogueClips[randomIndex] == lastClip)
                    {
                        while (dialouges[i].dialogueClips[randomIndex] == lastClip)
                        {
                            randomIndex = UnityEngine.Random.Range(0, dialouges[i].dialogueClips.Length);
                        }
                    }
                }
                audioSource.PlayOneShot(dialouges[i].dialogueClips[randomIndex]);
                lastClip = dialouges[i].dialogueClips[randomIndex];
                Debug.Log("Played" + lastClip.name);
                // Only the first entry with this type is considered; break and return both end the
                // search.
                return;
            }
        }
    }
    [Serializable]
    public class DialogueAudio
    {
        public AudioDialogueType dialogueType;
        public AudioClip[] dialogueClips;

        public int dialogueChance;
        public bool force;
    }
}
