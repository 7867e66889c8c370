using System;

namespace Conversation
{
    /// <summary>
    /// One line's text in the current language; right-to-left text is aligned right and shaped by PersianLang.
    /// </summary>
    [Serializable]
    public class TranslatedText
    {
        public string Text;
        public bool IsAlignRight;
        public bool RTLRequired;
    }

    /// <summary>
    /// The side of the screen a conversation box stands on.
    /// </summary>
    public enum VisionAlign
    {
        Left,
        Right
    }
}
