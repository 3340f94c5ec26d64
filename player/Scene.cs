using UnityEngine;

/// <summary>
/// The host's part that Unity's scene and prefabs play: the objects that the scripts find by name,
/// their wired fields and children, the prefabs under their Resources names, and the service
/// stand-ins (ad server, Android activity) registered where the scripts reach them.
/// </summary>
public static class Scene
{
    /// <summary>
    /// WWW sends requests for this host to Ads.Answer; requests to any other host fail to resolve.
    /// </summary>
    public const string AD_HOST = "ads.example";

    public static AdService Ads;
    public static GooglePlayActivity Activity;

    // The screens stand 798 units apart on x: game, main, shop (GameData.Init).
    const float MAIN_X = 798;
    /// <summary>
    /// 1596: the shop screen, two steps of 798 to the right of the game screen at x 0.
    /// </summary>
    const float SHOP_X = 798 * 2;

    public static void Build()
    {
        // The services are registered before any behaviour is added, so code run from Awake can
        // already reach them.
        Ads = new AdService();
        WWW.RegisterService(AD_HOST, Ads.Answer);
        Activity = new GooglePlayActivity();
        AndroidJavaClass.RegisterStatic("com.unity3d.player.UnityPlayer", "currentActivity", Activity);

        // Prefabs come first, and Prefab registers each one before its components are added, so
        // none of their behaviours gets Awake or Update.
        BuildPrefabs();

        // The camera starts at the origin, where Camera.ScreenPointToRay centres its 800x480 view.
        Make("Camera", null).AddComponent<Camera>();
        BuildShopView();
        // The HUD is built first because its item icons are passed into the game view.
        BuildGameView(BuildUIView());

        // The mother stands left of centre at the height given by GameData.START_FLY_Y.
        GameObject mother = Make("Mother", null, -380, GameData.START_FLY_Y);
        mother.tag = "Mother";
        // This box has no Rigidbody, so Physics pairs it only with bodies that have one, such as a
        // Penguin copy.
        mother.AddComponent<BoxCollider>().size = new Vector3(80, 100, 1);
        // The idle clip (8 fps, 8 frames) loops; attack (12 fps, 4 frames) plays once.
        Animator(mother, true, Clip("idle", 8, 8, true), Clip("attack", 12, 4, false));
    }

    static void BuildGameView(GameObject[] itemIcons)
    {
        GameView view = Make("GameView", null).AddComponent<GameView>();
        Transform root = view.transform;

        // Children are found by these names, so a renamed child is no longer found.
        GameObject next = Make("Popup_NextWave", root);
        Text("wave_count", next);
        Text("wave_point", next);
        Make("button_start", next.transform);
        Make("button_next", next.transform);
        // Makes item0 to item2, each with a "count" text and a "check" child.
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Make("item" + i, next.transform);
            Text("count", item);
            Make("check", item.transform);
        }
        Sprite("shadow", next);
        view.Popup_NextWave = next;

        GameObject result = Make("Popup_Result", root);
        foreach (string name in new[] { "result_score", "result_coin", "result_fish_0", "result_fish_1", "result_fish_2" })
            Text(name, result);
        Sprite("shadow", result);
        GameObject octopusEnd = Make("Effect_Octopus_End", result.transform);
        octopusEnd.AddComponent<tk2dSprite>();
        // This clip does not play on its own, so the animator must be started by code.
        view.Effect_Octopus_End = Animator(octopusEnd, false, Clip("octopus_end", 10, 10, false));
        view.Popup_Result = result;

        view.Popup_Exit = Make("Popup_Exit", root);
        Sprite("shadow", view.Popup_Exit);
        view.Tutorial = Make("Tutorial", root);
        Sprite("shadow", view.Tutorial);

        // The octopus starts 550 units below the centre, out of the 480-high view.
        view.Octopus = Make("Octopus", root, 0, -550).transform;
        Make("body", view.Octopus).AddComponent<OctopusMover>();

        view.Gameover_time = Animator(Make("Gameover_time", root), false, Clip("time_over", 10, 15, false));
        view.Gameover_octopus = Animator(Make("Gameover_octopus", root), false, Clip("octopus_over", 10, 15, false));
        // Both game-over animations start hidden.
        view.Gameover_time.gameObject.SetActive(false);
        view.Gameover_octopus.gameObject.SetActive(false);
        view.ClearBonus = Animator(Make("ClearBonus", root), false, Clip("clear_bonus", 10, 16, false));

        // The three waves are stacked 20 apart: y -200, -220 and -240.
        view.Waves = new Transform[3];
        for (int i = 0; i < view.Waves.Length; i++)
            view.Waves[i] = Make("Wave" + i, root, 0, -200 - 20 * i).transform;
        // One angle value per wave, so this array stays as long as Waves.
        view.WaveAngleValues = new float[] { 0, 1, 2 };
        view.Item_Icons = itemIcons;

        // The main screen.
        view.MyInfo = Make("MyInfo", root, MAIN_X - 250, 200);
        foreach (string name in new[] { "name", "rank", "score" })
            Make(name, view.MyInfo.transform).AddComponent<UILabel>();
        // MySignIn shares MyInfo's spot. The two sound buttons below also share one spot, as do
        // GoShop and GoShop_Click.
        view.MySignIn = Make("MySignIn", root, MAIN_X - 250, 200);
        // The Loading sprite is a child of the view root, moved onto the main screen at
        // GameData.LAYER_POPUP depth.
        view.Loading = Sprite("Loading", view.gameObject);
        view.Loading.transform.localPosition = new Vector3(MAIN_X, 0, GameData.LAYER_POPUP);
        view.Btn_OnSound = Make("Btn_OnSound", root, MAIN_X + 350, 200);
        view.Btn_OffSound = Make("Btn_OffSound", root, MAIN_X + 350, 200);
        view.GoShop = Animator(Make("GoShop", root, MAIN_X + 300, -150), true, Clip("go_shop", 4, 4, true));
        view.GoShop_Click = Animator(Make("GoShop_Click", root, MAIN_X + 300, -150), true, Clip("go_shop_click", 8, 4, true));
        view.GoStart = Animator(Make("GoStart", root, MAIN_X - 300, -150), true, Clip("go_start", 2, 4, true));

        // The ad panel sits at the top of the main screen; the UITexture on its texture child is
        // what PrintScreen reports as a picture.
        view.ADPanel = Make("ADPanel", root, MAIN_X, 355);
        Make("button", view.ADPanel.transform);
        Make("texture", view.ADPanel.transform).AddComponent<UITexture>();
    }

    static void BuildShopView()
    {
        // The shop sits at x 1596, the third screen.
        ShopView shop = Make("ShopView", null, SHOP_X, 0).AddComponent<ShopView>();
        foreach (string name in new[] { "item_point", "item_pack", "item_time" })
        {
            GameObject item = Make(name, shop.transform);
            Text("count", item);
            Text("price", item);
            // ItemList keeps the order point, pack, time.
            shop.ItemList.Add(item);
        }
        shop.MyCoin = Text("MyCoin", shop.gameObject);
        shop.Message = Sprite("Message", shop.gameObject);
        // Sprite has already set the sprite "Message"; this replaces it with "text_info".
        shop.Message.SetSprite("text_info");
    }

    // Returns the HUD's item icons, which GameView shows.
    static GameObject[] BuildUIView()
    {
        UIView ui = Make("UIView", null).AddComponent<UIView>();
        ui.WaveCount = Make("WaveCount", ui.transform).AddComponent<UILabel>();
        ui.Fps = Make("Fps", ui.transform).AddComponent<UILabel>();
        ui.GoalPoint = Text("GoalPoint", ui.gameObject);
        ui.CurrentPoint = Text("CurrentPoint", ui.gameObject);
        ui.LimitTime_Minute = Text("LimitTime_Minute", ui.gameObject);
        ui.LimitTime_Second = Text("LimitTime_Second", ui.gameObject);
        ui.CurrentCoin = Text("CurrentCoin", ui.gameObject);
        // The clip name "newClip" is used as it stands; it loops at 10 fps over 10 frames.
        ui.Time_Animation = Animator(Make("Time_Animation", ui.transform), false, Clip("newClip", 10, 10, true));
        ui.DangerGauge_Animation = Animator(Make("DangerGauge_Animation", ui.transform), false, Clip("danger", 10, 10, true));
        // The danger gauge animation starts hidden; only the bar is visible at first.
        ui.DangerGauge_Animation.gameObject.SetActive(false);
        ui.DangerGauge_Bar = Make("DangerGauge_Bar", ui.transform);

        GameObject[] icons = new GameObject[3];
        for (int i = 0; i < icons.Length; i++)
            icons[i] = Make("Item_Icon" + i, ui.transform);
        return icons;
    }

    static void BuildPrefabs()
    {
        GameObject penguin = Prefab("Penguin");
        // Penguin is the only prefab with a Rigidbody, so every collision pair found by Physics
        // involves a penguin copy.
        penguin.AddComponent<BoxCollider>().size = new Vector3(90, 50, 1);
        penguin.AddComponent<Rigidbody>();
        penguin.AddComponent<Penguin>();

        for (int type = 1; type <= 3; type++)
        {
            GameObject fish = Prefab("Fish" + type);
            fish.tag = "Fish" + type;
            // Fish3 gets a 70x70 box and Fish_3; types 1 and 2 get 50x50 and Fish. Each tag
            // matches its prefab name.
            fish.AddComponent<BoxCollider>().size = type == 3 ? new Vector3(70, 70, 1) : new Vector3(50, 50, 1);
            fish.AddComponent(type == 3 ? typeof(Fish_3) : typeof(Fish));
        }

        Prefab("Coin").AddComponent<Coin>();
        // AddScore and AddBonusScore differ only in name: both get a text mesh and an AddScore
        // behaviour.
        foreach (string name in new[] { "AddScore", "AddBonusScore" })
        {
            GameObject score = Prefab(name);
            score.AddComponent<tk2dTextMesh>();
            score.AddComponent<AddScore>();
        }
        Animator(Prefab("Effect_Vanish_Fish"), true, Clip("vanish", 20, 6, false));
        // The crash effect gets its clip directly on a tk2dAnimatedSprite instead of a
        // tk2dSpriteAnimator.
        Prefab("Effect_Crash").AddComponent<tk2dAnimatedSprite>().clip = Clip("crash", 20, 5, false);

        GameObject ink = Prefab("Ink");
        ink.AddComponent<tk2dSprite>();
        ink.AddComponent<Ink>();
    }

    static GameObject Prefab(string name)
    {
        // The new object enters the scene here; RegisterPrefab then takes it out again.
        GameObject prefab = new GameObject(name);
        Resources.RegisterPrefab("Prefabs/" + name, prefab);
        return prefab;
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the position because setting a parent keeps the world position;
        // after that, the local position is laid on top.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static tk2dTextMesh Text(string name, GameObject parent) { return Make(name, parent.transform).AddComponent<tk2dTextMesh>(); }

    static tk2dSprite Sprite(string name, GameObject parent)
    {
        tk2dSprite sprite = Make(name, parent.transform).AddComponent<tk2dSprite>();
        // The object's name is also its sprite name.
        sprite.SetSprite(name);
        return sprite;
    }

    /// <summary>
    /// The arguments are the clip's name, its frames per second, its frame count and whether it
    /// loops.
    /// </summary>
    static tk2dSpriteAnimationClip Clip(string name, float fps, int frames, bool loop) { return new tk2dSpriteAnimationClip(name, fps, frames, loop); }

    static tk2dSpriteAnimator Animator(GameObject go, bool playAutomatically, params tk2dSpriteAnimationClip[] clips)
    {
        tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
        animator.clips = clips;
        // When playAutomatically is false, the animator waits for code to play a clip.
        animator.playAutomatically = playAutomatically;
        return animator;
    }
}
