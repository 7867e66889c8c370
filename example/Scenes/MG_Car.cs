/*
 * Builds the car minigame under one root: a camera with its animator, Spidy with four poses and
 * Left/Right buttons, two thieves, two road chunks, the car, the tutorial and the game-over page.
 * Private fields are filled by name through SceneParts.Set, and public ones are assigned directly.
 * Each thief's two states cover neighbouring poses, 0 and 1 on the left and 2 and 3 on the right.
 * The game gets MG_Car_Done as its success event and MG_Car as its save name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The car minigame: Spidy on the car roof with four poses, a thief at each side (two poses each), the
/// road chunks, the tutorial and the game-over page.
/// </summary>
public static class MG_CarScene
{
    [Scene("MG_Car")]
    public static void Build()
    {
        var root = new GameObject("MG_Car");
        var game = root.AddComponent<MG_Car>();
        game.MyGameObject = root;
        // One object carries both components, so MG_Car_Cam gets the animator that sits beside the
        // game's camera.
        var cam = Parts.Child("MG_Car Camera", root.transform, typeof(Camera), typeof(Animator));
        game.MyCamera = cam.GetComponent<Camera>();
        SceneParts.Set(cam.AddComponent<MG_Car_Cam>(), "_animator", cam.GetComponent<Animator>());
        SceneParts.Set(game, "SuccesEvent", "MG_Car_Done");
        SceneParts.Set(game, "ReachCheckPoint", true);
        game.SaveName = "MG_Car";

        var spidyObj = Parts.Child("Spidy", root.transform);
        var spidy = spidyObj.AddComponent<MG_Car_Spidy>();
        // The poses are children of the root, not of Spidy, so they stay put when Spidy moves.
        // With i from 0 to 3 they land at x -3, -1, 1 and 3, all at y 1.
        var poses = new Transform[4];
        for (int i = 0; i < poses.Length; i++)
        {
            poses[i] = Parts.Child("Pose" + i, root.transform).transform;
            poses[i].position = new Vector3(-3 + 2 * i, 1, 0);
        }
        // Spidy starts on pose 0, which the label below also shows.
        spidyObj.transform.position = poses[0].position;
        SceneParts.Set(spidy, "_transform", spidyObj.transform);
        SceneParts.Set(spidy, "_poses", poses);
        var pivot = Parts.Child("Pivot", spidyObj.transform, typeof(Animator)).GetComponent<Animator>();
        SceneParts.Set(spidy, "_pivotAnimator", pivot);
        // Where Spidy stands, as the jump clip shows it.
        var pose = Parts.Text("SpidyPose", spidyObj.transform, "at pose 0");
        // The label is rewritten from CurrentPos each time EngineHost calls back for the pivot's
        // Jump clip.
        EngineHost.OnAnimation(pivot, "Jump", 0, () => pose.text = "at pose " + spidy.CurrentPos());
        SceneParts.Set(spidy, "_characterAnimator", Parts.Child("Character", spidyObj.transform, typeof(Animator)).GetComponent<Animator>());
        SceneParts.Set(spidy, "_sfx", Parts.Audio(spidyObj, "Jump", 0.3f));
        Parts.Button("Left", root.transform, spidy.OnLeftClick);
        Parts.Button("Right", root.transform, spidy.OnRightClick);

        // Thief1 at x -5 aims at poses 0 and 1, and Thief2 at x 5 aims at poses 2 and 3.
        Thief("Thief1", root.transform, -5, 0);
        Thief("Thief2", root.transform, 5, 2);

        // Both chunks share this cut point at x -20.
        var end = Parts.Child("RoadCut", root.transform).transform;
        end.position = new Vector3(-20, 0, 0);
        // Road1 spans x 0 to 20 and Road2 spans x 20 to 40, since each end child sits 20 past its
        // chunk. Each chunk names the other as its friend.
        var a = Chunk("Road1", root.transform, 0, end);
        var b = Chunk("Road2", root.transform, 20, end);
        SceneParts.Set(a, "_friend", b);
        SceneParts.Set(b, "_friend", a);

        var car = Parts.Child("Car", root.transform).AddComponent<MG_Car_Car>();
        SceneParts.Set(car, "_wheels", new[] { Parts.Child("Wheel1", car.transform).transform, Parts.Child("Wheel2", car.transform).transform });
        SceneParts.Set(car, "_rotateSpeed", -360f);

        var tutorial = Parts.Child("Tutorial", root.transform);
        Parts.Text("TutorialText", tutorial.transform, "Left/Right: jump aside when a thief aims at you. Stay by a thief until his bar is full.");
        var turorial = root.AddComponent<MiniGameTurorial>();
        SceneParts.Set(turorial, "_obj", tutorial);
        // The Ok button calls Ok on the tutorial component, which holds this page as _obj.
        Parts.Button("Ok", tutorial.transform, turorial.Ok);

        var gameOver = Parts.Child("GameOver", root.transform);
        Parts.Text("GameOverText", gameOver.transform, "Game over");
        Parts.Button("GoOut", gameOver.transform, game.GoOut);
        SceneParts.Set(game, "_gameOverObj", gameOver);
        // The Skip button sits on the game-over page, and the game gets its GameObject rather than
        // the Button.
        SceneParts.Set(game, "_skipGameObj", Parts.Button("Skip", gameOver.transform, game.OnSkipClick).gameObject);
    }

    /// <summary>
    /// A thief with its two states: aiming at pose firstPos or at the next one. Each state's object says
    /// where the thief aims.
    /// </summary>
    static void Thief(string name, Transform parent, float x, int firstPos)
    {
        var obj = Parts.Child(name, parent, typeof(Animator));
        obj.transform.position = new Vector3(x, 1, 0);
        var thief = obj.AddComponent<MG_Car_Thief>();
        // State i aims at pose firstPos + i with animator state i; for example, firstPos 2 gives
        // pose 2 and then pose 3. Both aim labels carry the same name.
        thief.States = new MG_Car_Thief.State[2];
        for (int i = 0; i < 2; i++)
        {
            var aim = Parts.Text(name + "Aim", obj.transform, "aims at pose " + (firstPos + i)).gameObject;
            thief.States[i] = new MG_Car_Thief.State { SpidyPos = firstPos + i, AnimatorState = i, Obj = aim };
        }
        thief.MinR = 2;
        thief.MaxR = 3;
        thief.FullRangeTime = 5;
        // The fill object holds the Image and Animator the thief gets, and the charge slider is
        // its child.
        thief._fillObj = Parts.Child(name + "Fill", obj.transform, typeof(Image), typeof(Animator));
        thief._fillImage = thief._fillObj.GetComponent<Image>();
        thief._fillImageAnimator = thief._fillObj.GetComponent<Animator>();
        thief._slider = Parts.Child(name + "Charge", thief._fillObj.transform, typeof(Slider)).GetComponent<Slider>();
        SceneParts.Set(thief, "_shotSfx", Parts.Audio(obj, "Shot", 0.5f));
        SceneParts.Set(thief, "_animator", obj.GetComponent<Animator>());
        SceneParts.Set(thief, "_baseAnimator", Parts.Child(name + "Base", obj.transform, typeof(Animator)).GetComponent<Animator>());
    }

    static MG_Car_Chunk Chunk(string name, Transform parent, float x, Transform cut)
    {
        var obj = Parts.Child(name, parent);
        obj.transform.position = new Vector3(x, 0, 0);
        var end = Parts.Child(name + "End", obj.transform).transform;
        // Local x 20 puts the end 20 units right of its chunk, at the start of the next one.
        end.localPosition = new Vector3(20, 0, 0);
        var chunk = obj.AddComponent<MG_Car_Chunk>();
        SceneParts.Set(chunk, "_transform", obj.transform);
        SceneParts.Set(chunk, "_end", end);
        SceneParts.Set(chunk, "_deactivePointTransform", cut);
        SceneParts.Set(chunk, "_speed", -10f);
        return chunk;
    }
}

/// <summary>
/// What the minigame and market scene builders share: children, buttons, texts, sounds and the
/// inspector's private fields.
/// </summary>
static class Parts
{
    public static GameObject Child(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor adds the listed components. SetParent with false keeps the
        // fresh object's zero local position, so it lands on the parent's origin.
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Child(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Text Text(string name, Transform parent, string text)
    {
        var t = Child(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    public static AudioSource Audio(GameObject go, string clip, float length)
    {
        var source = go.AddComponent<AudioSource>();
        // Created silent, with a clip of the given length from EngineHost.
        source.playOnAwake = false;
        source.clip = EngineHost.Clip(clip, length);
        return source;
    }
}
