using System.IO;
using Conversation;
using EltaRen.Story;
using GameEvents;
using StoryAdditive;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story's city: Story_GamePlay with the story's content, the conversation boxes (one a side, each
/// with its tap button), the speakers' avatars, the AdditiveSystem that opens the minigames over it and
/// the black loading page. The story's persistent objects go into the start scene.
/// </summary>
public static class Story_City
{
    const float AnimationTime = 0.3f;

    [StartScenePart]
    public static void StoryParts()
    {
        new GameObject("StoryData", typeof(StoryData));
        new GameObject("EventManager", typeof(EventManager));
        new GameObject("LanguageHandler", typeof(LanguageHandler.LanguageHandler));
        new GameObject("PersianLang", typeof(PersianLang));
    }

    [Scene("Story_City")]
    public static void Build()
    {
        var story = new GameObject("Story");
        var gamePlay = story.AddComponent<Story_GamePlay>();
        story.AddComponent<AdditiveSystem>();
        var conversation = story.AddComponent<ConversationSystem>();
        gamePlay.BlackLoading = BlackPage(story.transform, "LoadingText");
        using (var reader = new StreamReader(typeof(Story_GamePlay).Assembly.GetManifestResourceStream("Story.json")))
        {
            gamePlay.StoryFile = new TextAsset(reader.ReadToEnd());
        }

        conversation.Visions = new[] { Vision(story.transform, VisionAlign.Left), Vision(story.transform, VisionAlign.Right) };
        conversation.Avatars = new[] { Avatar("Spidy"), Avatar("Officer") };
        conversation.LineLength = 40;
        conversation.LineLengthWithoutAvatar = 50;
        conversation.LineLengthIpadSize = 30;
        conversation.LineLengthIpadSizeWithoutAvatar = 40;
    }

    /// <summary>
    /// A black page that starts covering the screen; Core's BlackPageRefrence can be made the same way.
    /// </summary>
    public static BlackPage BlackPage(Transform parent, string textName)
    {
        var blackPage = new GameObject("BlackPage", typeof(RectTransform)).AddComponent<BlackPage>();
        blackPage.transform.SetParent(parent, false);
        blackPage.Page = new GameObject("Page", typeof(RectTransform), typeof(Image));
        blackPage.Page.transform.SetParent(blackPage.transform, false);
        blackPage.MyText = new GameObject(textName, typeof(RectTransform)).AddComponent<Text>();
        blackPage.MyText.transform.SetParent(blackPage.Page.transform, false);
        return blackPage;
    }

    static ConversationVision Vision(Transform parent, VisionAlign align)
    {
        var root = new GameObject("Vision" + align, typeof(RectTransform));
        root.transform.SetParent(parent, false);
        var vision = root.AddComponent<ConversationVision>();
        vision.MyVision = align;
        vision.BaseAnimator = root.AddComponent<Animator>();
        vision.AudioPlayer = root.AddComponent<AudioSource>();
        vision.EachLetterTypeTime = 0.05f;
        vision.MyGameObject = new GameObject("Box" + align, typeof(RectTransform), typeof(Image));
        vision.MyGameObject.transform.SetParent(root.transform, false);
        vision.AvatarPlaceRect = (RectTransform)new GameObject("AvatarPlace" + align, typeof(RectTransform)).transform;
        vision.AvatarPlaceRect.SetParent(vision.MyGameObject.transform, false);
        vision.MyText = new GameObject("Line" + align, typeof(RectTransform)).AddComponent<Text>();
        vision.MyText.transform.SetParent(vision.MyGameObject.transform, false);
        vision.TextRectTransform = (RectTransform)vision.MyText.transform;
        var tap = new GameObject("Tap", typeof(RectTransform)).AddComponent<Button>();
        tap.transform.SetParent(vision.MyGameObject.transform, false);
        tap.onClick.AddListener(vision.PlayerTouched);
        EngineHost.OnAnimation(vision.BaseAnimator, "ShowAvatar", AnimationTime, vision.EndStartAnimation);
        EngineHost.OnAnimation(vision.BaseAnimator, "ShowNull", AnimationTime, vision.EndStartAnimation);
        EngineHost.OnAnimation(vision.BaseAnimator, "Hide", AnimationTime, vision.OnEndAniamtion);
        return vision;
    }

    static ConversationAvatar Avatar(string name)
    {
        var prefab = EngineHost.Prefab(name);
        var avatar = prefab.AddComponent<ConversationAvatar>();
        avatar.FaceImage = prefab.AddComponent<Image>();
        avatar.Faces = new[] { EngineHost.Sprite("Normal"), EngineHost.Sprite("Happy"), EngineHost.Sprite("Angry") };
        return avatar;
    }
}
