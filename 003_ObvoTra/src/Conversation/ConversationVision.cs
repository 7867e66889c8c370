/*
 * Shows one conversation line in a dialogue box. Active sets up the avatar, font, wrapping and
 * audio for a TranslatedText, then either plays the show animation or, if the box is already
 * visible, starts typing at once through EndStartAnimation. Update reveals the pre-wrapped text
 * letter by letter until GoEndTyping shows all of it. The first PlayerTouched skips to that point,
 * and the next one stops the audio and tells ConversationSystem the line can end. GoForEnd then
 * either triggers the hide animation, whose end OnEndAniamtion handles, or releases the line at
 * once; FullEnd marks the last line.
 */
using UnityEngine;
using LanguageHandler;
using ObvoTra.Extensions;
using UnityEngine.UI;
using System;

namespace Conversation
{
    public class ConversationVision : MonoBehaviour
    {
        public VisionAlign MyVision;
        public GameObject MyGameObject;
        public RectTransform AvatarPlaceRect;
        public RectTransform TextRectTransform;
        public Vector2 WithAvatarPos;
        public Vector2 WithAvatarScale;
        public Vector2 WithoutAvatarPos;
        public Vector2 WithoutAvatarScale;
        public float PersianAnchorY;
        public Text MyText;
        public float EachLetterTypeTime;
        /// <summary>
        /// Per-letter delay used for the current line: it comes from the clip length when there is
        /// audio, and is copied from EachLetterTypeTime otherwise.
        /// </summary>
        private float _eachLetterTypeTime;
        public Animator BaseAnimator;
        public int LineLength;
        public AudioSource AudioPlayer;
        private string[] _textLines;
        /// <summary>
        /// True when the current line has a clip, so EndStartAnimation plays it and a later touch
        /// stops it.
        /// </summary>
        private bool isAudible;
        /// <summary>
        /// The line text after GetLines wrapping, joined with newlines; typing reveals prefixes of
        /// this string.
        /// </summary>
        private string currentSplitedText;
        /// <summary>
        /// Set once the whole line is on screen; the next touch consumes it to request the end.
        /// </summary>
        private bool messageShowEnd;
        private TranslatedText _currentTT;
        private ConversationAvatar _currentAvatar;

        internal void Deactive()
        {
            MyGameObject.SetActive(false);
        }

        /// <summary>
        /// Breaks text into lines of about lineLength characters, cutting at the last space seen.
        /// A line with no space in it yet runs on to the next space, so a longer word stays whole.
        /// With lineLength 10, "aaaa bbbb cccc" gives "aaaa bbbb" and "cccc".
        /// </summary>
        public string[] GetLines(string english, int lineLength)
        {
            string markupText = english;

            var Parts = new System.Collections.Generic.List<string>();
            int startIndex = 0, bestSpace = -1, pos = 0;
            for (int index = 0; index < markupText.Length; ++index)
            {
                // pos counts characters since the last cut, so it measures the length of the line
                // being built.
                pos++;
                if (markupText[index] == ' ' || markupText[index] == ' ')
                    bestSpace = index;

                // A cut needs both enough characters and a space found after the current start;
                // without such a space the line keeps growing until one arrives.
                if (pos >= lineLength && bestSpace >= startIndex)
                {
                    // The space itself is dropped: the line ends before it and the next line
                    // starts after it.
                    Parts.Add(markupText.Substring(startIndex, bestSpace - startIndex));
                    startIndex = bestSpace + 1;
                    pos = 0;
                }
            }
            // The remainder is always added, so an empty input gives one empty line.
            Parts.Add(markupText.Substring(startIndex, markupText.Length - startIndex));

            return Parts.ToArray();
        }

        /// <summary>
        /// Joins lines with Environment.NewLine between them and none after the last; an empty
        /// array gives an empty string.
        /// </summary>
        public string GetLiensAsString(string[] lines)
        {
            string t = "";
            for (int j = 0; j < lines.Length; j++)
            {
                t += lines[j];
                if (j < lines.Length - 1)
                {
                    t += Environment.NewLine;
                }
            }
            return t;
        }

        internal void Active(ConversationAvatar ca, AudioClip clip, TranslatedText tt, string currentFace, Color textColor, int lineLength, int lineLengthWithoutAvatar, int lineLengthIpadSize, int lineLengthIpadSizeWithourAvatar)
        {
            Debug.Log("Conversation vision: " + ca);
            MyText.text = "";

            if (clip != null)
            {
                isAudible = true;
                AudioPlayer.clip = clip;
                // Makes typing last about twice the clip: a 3 second clip and 60 characters give
                // 0.1 seconds per letter, and EndStartAnimation multiplies that by the wrapped
                // length for roughly 6 seconds.
                _eachLetterTypeTime = ((clip.length * 2) / (float)(tt.Text.Length));
            }
            else
            {
                isAudible = false;
                _eachLetterTypeTime = EachLetterTypeTime;
            }

            Debug.Log("CurrentAvatar: " + _currentAvatar);
            // The previous line's avatar is deactivated and destroyed before the new one is
            // placed, so only one avatar sits in AvatarPlaceRect.
            if (_currentAvatar != null)
            {
                _currentAvatar.Deactive();
                Destroy(_currentAvatar.gameObject);
                _currentAvatar = null;
            }
            Debug.Log("CurrentAvatar2: " + _currentAvatar);
            if (ca != null)
            {
                _currentAvatar = ca;
                ca.Active(AvatarPlaceRect, currentFace);
            }
            Debug.Log("CurrentAvatar3: " + _currentAvatar);
            messageShowEnd = false;
            _currentTT = tt;
            MyText.lineSpacing = ((tt.IsAlignRight) ? 1.2f : 0.9f);
            // Aspect ratios of at least 1.69, such as 1920 by 1080 (1.78), use the wide layout;
            // 4:3 screens (1.33) fall to the smaller layout below.
            if (Screen.width / (float)Screen.height >= 1.69f)
            {
                if (ca == null)
                {
                    LineLength = lineLengthWithoutAvatar;
                }
                else
                {
                    LineLength = lineLength;
                }
                MyText.fontSize = (tt.IsAlignRight) ? 26 : 23;
                // For languages other than English and Arabic, a line that wraps to more than
                // three rows is shrunk to size 21 with tighter spacing.
                if (LanguageHandler.LanguageHandler.Instance.CurrentLanguage != Language.English && LanguageHandler.LanguageHandler.Instance.CurrentLanguage != Language.Arabic)
                {
                    if (GetLines(_currentTT.Text, LineLength).Length > 3)
                    {
                        MyText.fontSize = 21;
                        MyText.lineSpacing = 0.7f;
                    }
                }
            }
            else
            {
                // ipad size
                MyText.fontSize = (tt.IsAlignRight) ? 21 : 18;
                if (ca == null)
                {
                    LineLength = lineLengthIpadSizeWithourAvatar;
                }
                else
                {
                    LineLength = lineLengthIpadSize;
                }
            }
            // Wrapping is done once here with the chosen LineLength; both Update and GoEndTyping
            // work on this stored string.
            currentSplitedText = GetLiensAsString(GetLines(_currentTT.Text, LineLength));
            MyText.text = "";
            MyText.color = textColor;
            MyText.alignment = (tt.IsAlignRight) ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;
            // Right-aligned text may overflow, so the line breaks from GetLines decide the rows
            // instead of the Text component's wrapping.
            MyText.horizontalOverflow = (tt.IsAlignRight) ? HorizontalWrapMode.Overflow : HorizontalWrapMode.Wrap;
            // An already visible box plays no show animation, so typing starts straight away;
            // otherwise typing waits for a later EndStartAnimation call.
            if (MyGameObject.activeSelf)
            {
                EndStartAnimation();
                return;
            }
            MyGameObject.SetActive(true);
            // The Unity object test treats a destroyed avatar the same as null.
            if (ca)
            {
                BaseAnimator.SetTrigger("ShowAvatar");
            }
            else
            {
                BaseAnimator.SetTrigger("ShowNull");
            }
        }

        public void EndStartAnimation()
        {
            if (isAudible)
            {
                AudioPlayer.Play();
            }
            typingT = 0;
            // Total typing time is the per-letter delay times the wrapped text length.
            typingD = _eachLetterTypeTime * currentSplitedText.Length;
            isTyping = true;
        }

        bool isTyping;
        /// <summary>
        /// typingT is the elapsed time, typingD the full typing duration and typingF their ratio,
        /// from 0 to 1.
        /// </summary>
        float typingT, typingF, typingD;
        public bool FullEnd;
        public void GoEndTyping()
        {
            isTyping = false;

            string s = currentSplitedText;
            // Right-to-left text goes through PersianLang one row at a time, so each row is
            // converted separately and the line breaks stay in place.
            if (_currentTT.RTLRequired)
            {
                string[] pis = s.Split(new char[] { '\n' });
                var a = "";
                for (int i = 0; i < pis.Length; i++)
                {
                    a += PersianLang.Instance.GetText(pis[i]);
                    if (i < pis.Length - 1)
                    {
                        a += Environment.NewLine;
                    }
                }
                s = a;
            }
            MyText.text = s;


            messageShowEnd = true;
        }

        public void Hide()
        {
            BaseAnimator.SetTrigger("Hide");
        }

        /// <summary>
        /// Finishes the hidden box: it deactivates the box and its avatar, releases the line to
        /// ConversationSystem and, if GoForEnd marked this as the last line, also reports the final
        /// end.
        /// </summary>
        public void OnEndAniamtion()
        {
            Deactive();
            if (_currentAvatar != null)
            {
                _currentAvatar.Deactive();
                _currentAvatar = null;
            }
            _currentTT = null;
            ConversationSystem.Instance.EndVisionDialogue(this);
            if (FullEnd)
            {
                ConversationSystem.Instance.FinalVisionFinished();
            }
        }

        private void Update()
        {
            if (isTyping)
            {
                typingT += Time.deltaTime;
                typingF = typingT / (typingD);
                // Once typingD seconds have passed, the full text replaces the partial one.
                if (typingF >= 1)
                {
                    GoEndTyping();
                    return;
                }
                // Remove(r) keeps the first r characters: with 11 characters and typingF at 0.5, r
                // is 5 and five characters show. The last character appears only through
                // GoEndTyping.
                int r = Mathf.RoundToInt((Mathf.Lerp(0, currentSplitedText.Length - 1, typingF)));
                r = Mathf.Clamp(r, 0, currentSplitedText.Length - 1);
                string s = currentSplitedText.Remove(r);
                // The same right-to-left conversion as GoEndTyping, applied each frame to the
                // partial text.
                if (_currentTT.RTLRequired)
                {
                    string[] pis = s.Split(new char[] { '\n' });
                    var a = "";
                    for (int i = 0; i < pis.Length; i++)
                    {
                        a += PersianLang.Instance.GetText(pis[i]);
                        if (i < pis.Length - 1)
                        {
                            a += Environment.NewLine;
                        }
                    }
                    s = a;
                }
                MyText.text = s;
            }
        }

        /// <summary>
        /// A touch during typing only completes the text. A touch after that stops any playing
        /// voice and asks ConversationSystem to move on, and further touches do nothing until the
        /// next Active.
        /// </summary>
        public void PlayerTouched()
        {
            if (isTyping)
            {
                GoEndTyping();
                return;
            }
            if (messageShowEnd)
            {
                if (isAudible)
                {
                    if (AudioPlayer.isPlaying)
                    {
                        AudioPlayer.Stop();
                    }
                }
                ConversationSystem.Instance.visionReadyForEnd();
                messageShowEnd = false;
                return;
            }
        }

        /// <summary>
        /// With withHide, the hide animation runs and OnEndAniamtion does the rest of the cleanup.
        /// Without it, the box stays active, only the avatar and the line are released, and
        /// FinalVisionFinished is not called here.
        /// </summary>
        public void GoForEnd(bool withHide, bool fullEnd)
        {
            FullEnd = fullEnd;
            if (withHide)
            {
                Hide();
                return;
            }
            if (_currentAvatar != null)
            {
                _currentAvatar.Deactive();
                _currentAvatar = null;
            }
            _currentTT = null;
            ConversationSystem.Instance.EndVisionDialogue(this);
        }
    }
}
