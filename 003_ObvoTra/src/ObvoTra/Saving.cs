using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace ObvoTra
{
    /// <summary>
    /// A copy of the account id and key kept apart from PlayerPrefs, in a small file under
    /// Application.persistentDataPath; Core falls back to it when PlayerPrefs is empty.
    /// </summary>
    public static class Saving
    {
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "obvotra-saving.json"); }
        }

        static Dictionary<string, string> read()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        public static string GetString(string key)
        {
            string value;
            return read().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            var values = read();
            values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
