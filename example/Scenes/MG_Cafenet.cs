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
        Parts.Field(game, "_animator", animator);
        EngineHost.OnAnimation(animator, "Win", WinClipLength, () => game.EndAdditive(true));
        Parts.Field(game, "_light", Parts.Child("Light", root.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        Parts.Field(game, "_normalColor", Color.white);
        Parts.Field(game, "_winColor", Color.green);
        Parts.Field(game, "_wrongColor", Color.yellow);
        Parts.Field(game, "_loseColor", Color.red);
        // Time runs at 0.1 while a button is lit: 0.25 to 0.35 s is 2.5 to 3.5 s of play.
        Parts.Field(game, "_minTime", 0.25f);
        Parts.Field(game, "_maxTime", 0.35f);
        Parts.Field(game, "_winCount", 5);
        Parts.Field(game, "_loseCount", 3);
        Parts.Field(game, "_winSlider", Parts.Child("WinSlider", root.transform, typeof(Slider)).GetComponent<Slider>());
        Parts.Field(game, "_loseSlider", Parts.Child("LoseSlider", root.transform, typeof(Slider)).GetComponent<Slider>());
        game.Moves = new[] { Move("Sefr", MG_Cafenet.MoveType.Sefr, root.transform), Move("Yek", MG_Cafenet.MoveType.Yek, root.transform) };

        var gameOver = Parts.Child("GameOver", root.transform);
        Parts.Text("GameOverText", gameOver.transform, "Game over");
        Parts.Button("GoOut", gameOver.transform, game.EndAdditive);
        Parts.Field(game, "_gameOver", gameOver);
    }

    static MG_Cafenet.Move Move(string name, MG_Cafenet.MoveType type, Transform parent)
    {
        var button = Parts.Child(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        var dog = button.gameObject.AddComponent<Minigame_Dog_Button>();
        button.onClick.AddListener(dog.OnClick);
        Parts.Field(dog, "_button", button);
        return new MG_Cafenet.Move { Name = name, Button = dog, MoveType = type };
    }
}
