/*
 * Deletes every PlayerPrefs key at start, including the per-scene tutorial flags read by Order and
 * ItemReciever.
 */
using UnityEngine;
 
public class PlayerPrefsClean : MonoBehaviour
{
    private void Start()
    {
        PlayerPrefs.DeleteAll();
    }
}
