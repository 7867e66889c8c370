using System;
using System.Collections.Generic;
using LanguageHandler;
using UnityEngine;

namespace Conversation
{
    /// <summary>
    /// Plays a conversation line by line through the boxes (visions): each line in the box on its side,
    /// with a fresh copy of its speaker's avatar. A box stays open while the next line is in it too;
    /// the last line hides its box and ends the conversation.
    /// </summary>
    public class ConversationSystem : MonoBehaviour
    {
        [Serializable]
        public class Line
        {
            public string Avatar;
            public string Face;
            public VisionAlign Align;
            public Dictionary<Language, string> Text;
        }

        static ConversationSystem _refrence;
        public static ConversationSystem Instance { get { return _refrence; } }

        public ConversationVision[] Visions;
        public ConversationAvatar[] Avatars;
        public Color TextColor = Color.white;
        public int LineLength, LineLengthWithoutAvatar, LineLengthIpadSize, LineLengthIpadSizeWithoutAvatar;

        Line[] _lines;
        int _index;
        ConversationVision _current;
        Action _onEnd;

        private void Awake()
        {
            _refrence = this;
            foreach (var vision in Visions)
            {
                vision.Deactive();
            }
        }

        public void Play(Line[] lines, Action onEnd)
        {
            _lines = lines;
            _onEnd = onEnd;
            _index = 0;
            showLine();
        }

        void showLine()
        {
            var line = _lines[_index];
            _current = Array.Find(Visions, v => v.MyVision == line.Align);
            var avatar = Array.Find(Avatars, a => a.name == line.Avatar);
            _current.Active(avatar ? Instantiate(avatar) : null, null, GetText(line.Text), line.Face, TextColor,
                LineLength, LineLengthWithoutAvatar, LineLengthIpadSize, LineLengthIpadSizeWithoutAvatar);
        }

        /// <summary>
        /// The text in the current language, or in Persian when it has none; all but English run right to left.
        /// </summary>
        public static TranslatedText GetText(Dictionary<Language, string> texts)
        {
            var language = LanguageHandler.LanguageHandler.Instance.CurrentLanguage;
            if (!texts.ContainsKey(language))
            {
                language = Language.Persian;
            }
            bool rtl = language != Language.English;
            return new TranslatedText { Text = texts[language], IsAlignRight = rtl, RTLRequired = rtl };
        }

        public void visionReadyForEnd()
        {
            bool last = _index >= _lines.Length - 1;
            _current.GoForEnd(last || _lines[_index + 1].Align != _current.MyVision, last);
        }

        public void EndVisionDialogue(ConversationVision vision)
        {
            _index++;
            if (_index < _lines.Length)
            {
                showLine();
            }
        }

        public void FinalVisionFinished()
        {
            var onEnd = _onEnd;
            _onEnd = null;
            onEnd?.Invoke();
        }
    }
}
