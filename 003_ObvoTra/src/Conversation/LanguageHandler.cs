using UnityEngine;

namespace LanguageHandler
{
    public enum Language
    {
        English,
        Arabic,
        Persian
    }

    /// <summary>
    /// The language the player has chosen, kept on the device; Persian until changed.
    /// </summary>
    public class LanguageHandler : MonoBehaviour
    {
        static LanguageHandler _refrence;
        public static LanguageHandler Instance { get { return _refrence; } }

        private void Awake()
        {
            _refrence = this;
        }

        public Language CurrentLanguage
        {
            get { return (Language)UserData.GetInt("Language", (int)Language.Persian); }
        }
    }
}
