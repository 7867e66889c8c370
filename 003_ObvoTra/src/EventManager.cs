using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GameEvents
{
    /// <summary>
    /// The story's events (what the player has done), each with a value, kept on the device between runs.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        const string SaveKey = "GameEvents";
        static EventManager _refrence;
        public static EventManager Instance { get { return _refrence; } }

        Dictionary<string, bool> _events;

        private void Awake()
        {
            _refrence = this;
            _events = JsonConvert.DeserializeObject<Dictionary<string, bool>>(UserData.GetString(SaveKey, "{}"));
        }

        public bool IsExistEvent(string eventName)
        {
            return _events.ContainsKey(eventName);
        }

        public void AddEvent(string eventName, bool value)
        {
            _events[eventName] = value;
            UserData.SetString(SaveKey, JsonConvert.SerializeObject(_events));
            PlayerPrefs.Save();
        }
    }
}
