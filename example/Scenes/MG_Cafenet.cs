using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cafenet minigame: the two dog buttons (each listed by `show` only while lit), the light, the win
/// and lose sliders and the game-over page. The end of the "Win" clip ends the minigame as won.
/// </summary>
public static class MG_CafenetScene
{
    public const float WinClipLength = 2;

    [Scene("MG_Cafenet")]
    public static void Build()
    {
        var root = new GameObject("MG_Cafenet", typeof(Animator));
        var game = root.AddComponent<MG_Cafenet>();
        game.MyGameObject = root;
        game.MyCamera = Parts.Child("MG_Cafenet Camera", root.transform, typeof(Camera)).GetComponent<Camera>();
        var animator = root.GetComponent<Animator>();
        SceneParts.Set(game, "_animator", animator);
        EngineHost.OnAnimation(animator, "Win", WinClipLength, () => game.EndAdditive(true));
        SceneParts.Set(game, "_light", Parts.Child("Light", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        SceneParts.Set(game, "_normalColor", Color.white);
        SceneParts.Set(game, "_winColor", Color.green);
        SceneParts.Set(game, "_wrongColor", Color.yellow);
        SceneParts.Set(game, "_loseColor", Color.red);
        // Time runs at 0.1 while a button is lit: 0.25 to 0.35 s is 2.5 to 3.5 s of play.
        SceneParts.Set(game, "_minTime", 0.25f);
        SceneParts.Set(game, "_maxTime", 0.35f);
        SceneParts.Set(game, "_winCount", 5);
        SceneParts.Set(game, "_loseCount", 3);
        SceneParts.Set(game, "_winSlider", Parts.Child("WinSlider", root.transform, typeof(Slider)).GetComponent<Slider>());
        SceneParts.Set(game, "_loseSlider", Parts.Child("LoseSlider", root.transform, typeof(Slider)).GetComponent<Slider>());
        game.Moves = new[] { Move("Sefr", MG_Cafenet.MoveType.Sefr, root.transform), Move("Yek", MG_Cafenet.MoveType.Yek, root.transform) };

        var gameOver = Parts.Child("GameOver", root.transform);
        Parts.Text("GameOverText", gameOver.transform, "Game over");
        Parts.Button("GoOut", gameOver.transform, game.EndAdditive);
        SceneParts.Set(game, "_gameOver", gameOver);
    }

    static MG_Cafenet.Move Move(string name, MG_Cafenet.MoveType type, Transform parent)
    {
        var button = Parts.Child(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        var dog = button.gameObject.AddComponent<Minigame_Dog_Button>();
        button.onClick.AddListener(dog.OnClick);
        SceneParts.Set(dog, "_button", button);
        return new MG_Cafenet.Move { Name = name, Button = dog, MoveType = type };
    }
}
