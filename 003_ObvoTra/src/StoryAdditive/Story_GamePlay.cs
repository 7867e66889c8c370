using System.Collections.Generic;
using Conversation;
using GameEvents;
using LanguageHandler;
using Newtonsoft.Json;
using ObvoTra.Extensions;
using StoryAdditive;
using UnityEngine;

namespace EltaRen.Story
{
    /// <summary>
    /// Plays the checkpoint StoryData keeps: its conversation, then its minigame over the story, with
    /// BlackLoading covering each switch. A won minigame keeps its event and moves to the next checkpoint;
    /// either way the story then plays on from the checkpoint kept. Past the last one it goes back to the menu.
    /// </summary>
    public class Story_GamePlay : MonoBehaviour
    {
        public class CheckPointData
        {
            public ConversationSystem.Line[] Lines;
            public string Minigame;
            public string Event;
            public Dictionary<Language, string> EndText;
        }

        static Story_GamePlay _refrence;
        public static Story_GamePlay Instance { get { return _refrence; } }

        public BlackPage BlackLoading;
        public TextAsset StoryFile;

        CheckPointData[] _checkPoints;
        int _playing;

        private void Awake()
        {
            _refrence = this;
            _checkPoints = JsonConvert.DeserializeObject<CheckPointData[]>(StoryFile.text);
        }

        private void Start()
        {
            play();
        }

        void play()
        {
            _playing = StoryData.Instance.CheckPoint;
            if (_playing >= _checkPoints.Length)
            {
                Scenes.Load(SceneEnum.Menu, true);
                return;
            }
            var checkPoint = _checkPoints[_playing];
            BlackLoading.Hide(() => ConversationSystem.Instance.Play(checkPoint.Lines, () => openMinigame(checkPoint)));
        }

        void openMinigame(CheckPointData checkPoint)
        {
            // The market is a scene of its own that comes back to the city: going there is the checkpoint.
            if (checkPoint.Minigame == SceneEnum.Market.ToString())
            {
                StoryData.Instance.ReachCheckPoint(false);
                Scenes.Load(SceneEnum.Market, true);
                return;
            }
            var endText = ConversationSystem.GetText(checkPoint.EndText);
            BlackLoading.Show("", () => AdditiveSystem.Instance.Show(checkPoint.Minigame,
                endText.RTLRequired ? PersianLang.Instance.GetText(endText.Text) : endText.Text,
                isDone => onMinigameEnd(checkPoint, isDone)));
        }

        void onMinigameEnd(CheckPointData checkPoint, bool isDone)
        {
            if (isDone)
            {
                if (!EventManager.Instance.IsExistEvent(checkPoint.Event))
                {
                    EventManager.Instance.AddEvent(checkPoint.Event, false);
                }
                // MG_Car and MG_Stealth may have moved on already.
                if (StoryData.Instance.CheckPoint == _playing)
                {
                    StoryData.Instance.ReachCheckPoint(false);
                }
            }
            play();
        }
    }
}
