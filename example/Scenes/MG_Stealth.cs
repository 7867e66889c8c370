/*
 * Builds the stealth minigame under one root: the main camera at z -10 with size 5, two rooms of
 * guards, a hidden kill camera, the pile prefab, the black page, Spidy and the game-over page.
 * Room1 holds Guard1 and Guard2 at x -3 and 3, and Room2 holds Guard3 at x 0. Each guard's sight
 * trigger and label follow its LookBack clip through EngineHost callbacks, and each guard's press
 * toggle calls its click down and up. The game gets MG_Stealth_Done as its success event and
 * MG_Stealth as its save name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stealth minigame: two rooms of guards over the water where Spidy hides, a press area (a toggle:
/// on is pressed, off released) for each guard, the kill cam, the pile prefab, the black page and the
/// game-over page.
/// </summary>
public static class MG_StealthScene
{
    /// <summary>
    /// Every guard gets these as its main and back times, and OnBackTime also times the callback
    /// that hides the sight again.
    /// </summary>
    public const float OnMainTime = 4, OnBackTime = 2;

    [Scene("MG_Stealth")]
    public static void Build()
    {
        var root = new GameObject("MG_Stealth");
        var game = root.AddComponent<MG_Stealth>();
        game.MyGameObject = root;
        var camObj = Parts.Child("MG_Stealth Camera", root.transform, typeof(Camera), typeof(Animator));
        camObj.transform.position = new Vector3(0, 0, -10);
        var cam = camObj.GetComponent<Camera>();
        cam.orthographicSize = 5;
        game.MyCamera = cam;
        var stealthCam = camObj.AddComponent<MG_Stealth_Cam>();
        SceneParts.Set(stealthCam, "_animator", camObj.GetComponent<Animator>());
        SceneParts.Set(stealthCam, "_shotSfx", Parts.Audio(camObj, "Shot", 0.5f));
        SceneParts.Set(game, "SuccesEvent", "MG_Stealth_Done");
        SceneParts.Set(game, "ReachCheckPoint", true);
        game.SaveName = "MG_Stealth";

        // firstGuard numbers the guards across rooms: Room1 makes Guard1 and Guard2, and Room2
        // starts at 3.
        game.Rooms = new[] { Room("Room1", root.transform, 1, -3f, 3f), Room("Room2", root.transform, 3, 0f) };

        var killObj = Parts.Child("KillCam", root.transform, typeof(Camera), typeof(Animator));
        killObj.SetActive(false);
        // The kill camera's object starts inactive, while Mg_KillCam sits on the root and holds
        // both it and the main camera.
        var killCam = root.AddComponent<Mg_KillCam>();
        SceneParts.Set(killCam, "m_obj", killObj);
        SceneParts.Set(killCam, "m_animator", killObj.GetComponent<Animator>());
        SceneParts.Set(killCam, "_transform", killObj.transform);
        SceneParts.Set(killCam, "_baseCamT", camObj.transform);
        SceneParts.Set(killCam, "_baseCam", cam);
        SceneParts.Set(killCam, "_cam", killObj.GetComponent<Camera>());
        SceneParts.Set(killCam, "_zoomTarget", 2f);
        game.m_killCam = killCam;

        // The pile component and its text are added to the object EngineHost returns for Pile, and
        // the game gets that component as _pilePrefab.
        var pile = EngineHost.Prefab("Pile").AddComponent<MG_Stealth_Pile>();
        Parts.Text("Pile", pile.transform, "a guard lies here");
        SceneParts.Set(pile, "_transform", pile.transform);
        SceneParts.Set(pile, "y", -1f);
        SceneParts.Set(game, "_pilePrefab", pile);

        // The page's clip: shown while "Show" is on, which is one second each time.
        var blackPage = Parts.Child("BlackPage", root.transform, typeof(Animator)).GetComponent<Animator>();
        var page = Parts.Text("BlackPageText", blackPage.transform, "...").gameObject;
        page.SetActive(false);
        EngineHost.OnAnimation(blackPage, "Show", 0, () => page.SetActive(true));
        // At 1.1 s the page stays up only if the Show bool is still set, so a Show left on keeps
        // it visible past the one second.
        EngineHost.OnAnimation(blackPage, "Show", 1.1f, () => page.SetActive(blackPage.GetBool("Show")));
        SceneParts.Set(game, "_blackPage", blackPage);

        var spidyObj = Parts.Child("Spidy", root.transform, typeof(Animator));
        var pivot = Parts.Child("SpidyPivot", spidyObj.transform, typeof(Animator), typeof(BoxCollider2D));
        // The collider on the pivot carries the Player tag. The pivot starts at local y -4, the
        // same value as _coverY below.
        pivot.tag = "Player";
        pivot.transform.localPosition = new Vector3(0, -4, 0);
        var spidy = spidyObj.AddComponent<MG_Stealth_Spidy>();
        SceneParts.Set(spidy, "_transform", spidyObj.transform);
        SceneParts.Set(spidy, "_baseAnimator", spidyObj.GetComponent<Animator>());
        SceneParts.Set(spidy, "_spidyAnimator", pivot.GetComponent<Animator>());
        SceneParts.Set(spidy, "_pivotTransform", pivot.transform);
        SceneParts.Set(spidy, "_hideTime", 0.5f);
        SceneParts.Set(spidy, "_pickingUpTime", 1f);
        SceneParts.Set(spidy, "_goingOutSpeed", 3f);
        SceneParts.Set(spidy, "_goingHideSpeed", 3f);
        SceneParts.Set(spidy, "_coverY", -4f);
        SceneParts.Set(spidy, "_outY", 0f);

        var gameOver = Parts.Child("GameOver", root.transform);
        Parts.Text("GameOverText", gameOver.transform, "Game over");
        Parts.Button("GoOut", gameOver.transform, game.GoOut);
        SceneParts.Set(game, "_gameOverObj", gameOver);
        SceneParts.Set(game, "_skipGameObj", Parts.Button("Skip", gameOver.transform, game.OnSkipClick).gameObject);
    }

    static MG_Stealth_Room Room(string name, Transform parent, int firstGuard, params float[] xs)
    {
        var obj = Parts.Child(name, parent);
        var room = obj.AddComponent<MG_Stealth_Room>();
        SceneParts.Set(room, "_obj", obj);
        room.m_enemies = new MG_Stealth_Enemy[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            // Within each room, index 0 faces right, 1 faces left and 2 faces right again.
            room.m_enemies[i] = Guard("Guard" + (firstGuard + i), obj.transform, xs[i], i % 2 == 0);
        }
        return room;
    }

    /// <summary>
    /// A guard above the water. Its sight covers the water beneath it, and only while it looks back (the
    /// clip of "LookBack" turns it there for OnBackTime).
    /// </summary>
    static MG_Stealth_Enemy Guard(string name, Transform room, float x, bool mainRight)
    {
        var obj = Parts.Child(name + "Enemy", room);
        obj.transform.position = new Vector3(x, 1, 0);
        var body = Parts.Child(name + "Body", obj.transform, typeof(Animator));
        var look = Parts.Text(name + "Look", body.transform, "looks ahead");
        var sightObj = Parts.Child(name + "Sight", body.transform, typeof(Animator), typeof(BoxCollider2D));
        // The 2 by 3 sight box is centred one unit below the body and stays inactive until
        // LookBack starts.
        sightObj.transform.localPosition = new Vector3(0, -1, 0);
        var box = sightObj.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(2, 3);
        var sight = sightObj.AddComponent<MG_Stealth_EnemySight>();
        sight.m_collider = box;
        sightObj.SetActive(false);

        var guard = obj.AddComponent<MG_Stealth_Enemy>();
        guard.MainRight = mainRight;
        guard.OnMainTime = OnMainTime;
        guard.OnBackTime = OnBackTime;
        var animator = body.GetComponent<Animator>();
        // The body, not the guard's root, is m_obj, and the root is m_transform.
        SceneParts.Set(guard, "m_obj", body);
        SceneParts.Set(guard, "m_transform", obj.transform);
        SceneParts.Set(guard, "m_animator", animator);
        SceneParts.Set(guard, "m_eyeSightAnimator", sightObj.GetComponent<Animator>());
        SceneParts.Set(guard, "m_eyeTransform", Parts.Child(name + "Eye", body.transform).transform);
        var head = Parts.Child(name + "Head", body.transform).transform;
        head.localPosition = new Vector3(0, 1, 0);
        SceneParts.Set(guard, "m_headTransform", head);
        SceneParts.Set(guard, "m_sight", sight);
        EngineHost.OnAnimation(animator, "LookBack", 0, () =>
        {
            look.text = "looks back";
            sightObj.SetActive(true);
        });
        // At OnBackTime + 0.1, which is 2.1 s, the guard keeps looking back if LookBack is still
        // set. Otherwise the label resets and the sight hides.
        EngineHost.OnAnimation(animator, "LookBack", OnBackTime + 0.1f, () =>
        {
            if (animator.GetBool("LookBack")) return;
            look.text = "looks ahead";
            sightObj.SetActive(false);
        });

        // The press area is the room's, beside the guard, so it still takes the release once he is gone.
        var press = Parts.Child(name, room, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        // Toggle on calls OnClickDown and off calls OnClickUp. The toggle takes the bare name,
        // such as Guard1, while the guard object is Guard1Enemy.
        press.onValueChanged.AddListener(on =>
        {
            if (on) guard.OnClickDown();
            else guard.OnClickUp();
        });
        return guard;
    }
}
