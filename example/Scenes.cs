/*
 * Builds the scenes' contents in code. Register maps each scene name to a builder method, and
 * CreateLasting makes the objects that outlive scene loads. Hit stands in for the physics engine
 * by sending a collision to the player's car. The builders make objects through the shared Make,
 * Button, Prefab and Tween helpers and assign the new components to the scripts' public fields.
 * Names matter because scripts and Program's "click" find objects by name.
 */
using UnityEngine;

/// <summary>
/// The engine's part of the scenes: builds the objects that the scripts look up or bind, named as
/// they look for them, and wires their fields as the editor would.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["PickPlayer"] = PickPlayer;
        Engine.Scenes["GamePlay"] = GamePlay;
    }

    /// <summary>The objects that live across scenes, created once at start.</summary>
    public static void CreateLasting()
    {
        Make<AppEventHandler>("AppEventHandler");
        // The AudioSource is added before MusicManager, so the manager's object already has it.
        Make<AudioSource>("MusicManager").gameObject.AddComponent<MusicManager>();
    }

    /// <summary>The physics' part: an obstacle's collider touches the player's car, ahead of it or beside it.</summary>
    public static void Hit(bool front)
    {
        // Takes the first PlayerControls found. Outside a scene that holds a car the array is
        // empty, and indexing it throws.
        Transform car = Object.FindObjectsOfType<PlayerControls>()[0].transform;
        Collider obstacle = Make<Collider>("Obstacle");
        // The car sees a hit from the back only when the obstacle's z is strictly greater than its
        // own. With the car at (0,0,5), "front" puts the obstacle at (0,0,7), and 7 > 5 gives a
        // back hit. A side obstacle at (2,0,5) has the same z, so it gives a side hit.
        obstacle.transform.position = car.position + (front ? new Vector3(0, 0, 2) : new Vector3(2, 0, 0));
        // SendMessage calls OnTriggerEnter on each of the car's components that has it, passing
        // the obstacle's collider as the physics engine would.
        car.gameObject.SendMessage("OnTriggerEnter", obstacle);
        // The obstacle is removed right away, so obstacles do not pile up and a later name lookup
        // does not find an old one.
        Object.Destroy(obstacle.gameObject);
    }

    static void MainMenu()
    {
        // SceneFade's Awake looks up the object's UIWidget, so the UITexture has to be added
        // before it.
        Make<UITexture>("SceneFade").gameObject.AddComponent<SceneFade>();
        GameObject panel = Make<UIPanel>("Panel").gameObject;
        // FreeGames has no click delegate. Its badge label and sprite are its children.
        GameObject freeGames = Button("FreeGames", panel, null);
        GameObject badge = Make<UILabel>("Badge", freeGames).gameObject;
        GameObject badgeSprite = Make<UISprite>("BadgeSprite", freeGames).gameObject;
        // The toggle is made as a button too, so the loop below also gives it a MainMenu.
        UIToggle toggle = Button("Toggle", panel, null).AddComponent<UIToggle>();
        foreach (string name in new[] { "Play", "Multiplayer", "Leaderboard" })
        {
            Button(name, panel, null);
        }
        // The five buttons under the panel (FreeGames, Toggle, Play, Multiplayer, Leaderboard)
        // each get their own MainMenu, all sharing the same panel, toggle and badge references.
        // The social buttons are made after this loop and under another object, so they get none.
        foreach (UIButton button in panel.GetComponentsInChildren<UIButton>())
        {
            MainMenu menu = button.gameObject.AddComponent<MainMenu>();
            menu.Panel = panel;
            menu.SoundToggle = toggle;
            menu.MoreGamesBadge = badge;
            menu.MoreGamesBadgeSprite = badgeSprite;
        }

        SocialButtonsManager social = Make<SocialButtonsManager>("SocialButtonsManager");
        // The social buttons live under the manager's own object, and their click delegates are
        // the manager's methods.
        social.facebookButton = Button("Facebook", social.gameObject, social.OnClickFacebookButton);
        social.twitterButton = Button("Twitter", social.gameObject, social.OnClickTwitterButton);
        social.googlePlusButton = Button("GooglePlus", social.gameObject, social.OnClickGoogleButton);
    }

    static void PickPlayer()
    {
        Make<UITexture>("SceneFade").gameObject.AddComponent<SceneFade>();
        ShopMenu shop = Make<ShopMenu>("ShopMenu");
        GameObject root = shop.gameObject;
        shop.Coins = Make<UILabel>("Coins", root).gameObject;
        shop.NitroProgress = Make<UISprite>("NitroProgress", root);
        // Each price label is a child of its button, while the progress sprites sit directly under
        // the shop's root.
        shop.NitroPrice = Make<UILabel>("NitroPrice", Button("Nitro", root, null));
        shop.MagnetProgress = Make<UISprite>("MagnetProgress", root);
        shop.MagnetPrice = Make<UILabel>("MagnetPrice", Button("Magnet", root, null));
        shop.DoubleScoreProgress = Make<UISprite>("DoubleScoreProgress", root);
        shop.DoubleScorePrice = Make<UILabel>("DoubleScorePrice", Button("DoubleScore", root, null));
        shop.PriceNoAds = Make<UILabel>("PriceNoAds", Button("NoAds", root, shop.NoADs));
        Button("FreeCoins", root, shop.FreeCoins);
        Button("Back", root, shop.GoBack);
        Button("Play", root, shop.PlayGame);

        // The MoreGames button has no click delegate. Its script sits on the button itself, and
        // its badge objects are the button's children.
        MoreGames moreGames = Button("MoreGames", root, null).AddComponent<MoreGames>();
        moreGames.Panel = root;
        moreGames.MoreGamesBadge = Make<UILabel>("MoreGamesBadge", moreGames.gameObject).gameObject;
        moreGames.MoreGamesBadgeSprite = Make<UISprite>("MoreGamesBadgeSprite", moreGames.gameObject).gameObject;
    }

    static void GamePlay()
    {
        Camera camera = Make<Camera>("Camera");
        camera.transform.position = new Vector3(0, 3, -8);
        camera.fieldOfView = 70;
        GameObject panel = Make<UIPanel>("UI").gameObject;

        LevelController level = Make<LevelController>("LevelController");
        // This AudioSource sits on the controller's own object, apart from the separate
        // SpeedUpAudio object.
        level.gameObject.AddComponent<AudioSource>();
        level.GameCamera = camera;
        level.SpeedUpAudio = Make<AudioSource>("SpeedUpAudio");
        // FadeObject is an inactive prefab rather than a live fade. Its SceneFade is added after
        // the UITexture that it looks up.
        level.FadeObject = Prefab<UITexture>("SceneFade").gameObject;
        level.FadeObject.AddComponent<SceneFade>();
        level.NGUIPanel = panel;
        level.ScoreLabel = Make<UILabel>("Score", panel);

        level.TapToAccelerate = Make<UILabel>("TapToAccelerate", panel);
        // TapToAccelerate gets two alpha tweens, each with its own finish callback. Only the first
        // is enabled, so only the first runs from the start.
        Tween<TweenAlpha>(level.TapToAccelerate, true, level.OnTapToFirstTweenerFinished);
        Tween<TweenAlpha>(level.TapToAccelerate, false, level.OnTapToSecondTweenerFinished);
        level.TapToJump = Make<UILabel>("TapToJump", panel);
        Tween<TweenAlpha>(level.TapToJump, true, null);
        level.Go = Make<UILabel>("Go", panel);
        level.Go.width = 200;
        Tween<TweenPosition>(level.Go, false, level.OnGoFirstTweenerFinished);
        Tween<TweenPosition>(level.Go, false, level.OnGoSecondTweenerFinished);
        level.SpeedUp = Make<UILabel>("SpeedUp", panel);
        Tween<TweenScale>(level.SpeedUp, false, level.OnSpeedUpTweenerFinished);

        level.GameOverLabel = Make<UILabel>("GameOverLabel", panel);
        level.GameOverLabel.gameObject.AddComponent<UIAnchor>().relativeOffset = new Vector2(0, 0.2f);
        level.LifeBar = Make<UISprite>("LifeBar", Make<UISprite>("LifeBarBG", panel).gameObject);
        level.AccelerationIcon = Make<UISprite>("AccelerationIcon", panel);
        level.JumpIcon = Make<UISprite>("JumpIcon", panel);
        level.PlayAgain = Make<UISprite>("PlayAgain", panel);
        level.ReturnToMenu = Make<UISprite>("ReturnToMenu", panel);
        // PlayAgain and ReturnToMenu get a collider so that UICamera.Click accepts them. They have
        // no UIButton, so DisableAllButtons leaves them alone.
        foreach (UISprite choice in new[] { level.PlayAgain, level.ReturnToMenu })
        {
            choice.gameObject.AddComponent<Collider>();
            choice.gameObject.AddComponent<MainMenu>();
        }
        level.BlackBG = Make<UITexture>("BlackBG", panel);
        // These widgets start hidden. A tap on an inactive object is ignored.
        foreach (UIWidget hidden in new UIWidget[] { level.PlayAgain, level.ReturnToMenu, level.GameOverLabel, level.BlackBG, level.SpeedUp })
        {
            hidden.gameObject.SetActive(false);
        }

        level.StartPoint = Make<Transform>("StartPoint");
        // The intro drives the car from this point to GamePlayPoint, which keeps its initial
        // position.
        level.StartPoint.position = new Vector3(0, 0, -20);
        level.GamePlayPoint = Make<Transform>("GamePlayPoint");
        // Fills every slot of the Cars array, whose length LevelController sets: "Car0", "Car1"
        // and so on. Each is an inactive prefab with a PlayerControls.
        for (int i = 0; i < level.Cars.Length; i++)
        {
            level.Cars[i] = Prefab<PlayerControls>("Car" + i).gameObject;
        }

        NPCPassingController npc = Make<NPCPassingController>("NPC");
        npc.movementAxis = NPCPassingController.Axis.X;
        npc.speed = 12.0f;
        npc.start = -30.0f;
        npc.limit = 30.0f;
        // The NPC starts at its start value on x and 15 ahead on z.
        npc.transform.position = new Vector3(npc.start, 0, 15);
    }

    /// <summary>A new object with a component of type T (a Transform is the object's own).</summary>
    static T Make<T>(string name, Component parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        // Without a parent the object stays at the root.
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        // Every GameObject already has a Transform, so for T = Transform the existing one is
        // returned rather than a second one added. Make<Transform>("StartPoint") returns the new
        // object's own transform.
        return typeof(T) == typeof(Transform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }

    static T Make<T>(string name, GameObject parent) where T : Component, new()
    {
        // The parent's Transform is a Component, so this call goes to the other overload. A null
        // GameObject parent throws here, whereas the Component overload accepts null.
        return Make<T>(name, parent.transform);
    }

    /// <summary>A prefab: an inactive object that Instantiate copies.</summary>
    static T Prefab<T>(string name) where T : Component, new()
    {
        T component = Make<T>(name);
        component.gameObject.SetActive(false);
        return component;
    }

    static GameObject Button(string name, GameObject parent, EventDelegate.Callback onClick)
    {
        UIButton button = Make<UIButton>(name, parent);
        // UICamera.Click only taps objects with an enabled collider, and DisableAllButtons turns
        // that collider off.
        button.gameObject.AddComponent<Collider>();
        // With no delegate the list stays empty. A tap still reaches the object's other
        // components, such as a MainMenu, through SendMessage.
        if (onClick != null)
        {
            EventDelegate.Add(button.onClick, onClick);
        }
        return button.gameObject;
    }

    static void Tween<T>(UIWidget widget, bool enabled, EventDelegate.Callback onFinished) where T : UITweener, new()
    {
        T tween = widget.gameObject.AddComponent<T>();
        // A disabled tween does not run until a script enables it, for example with PlayForward.
        tween.enabled = enabled;
        if (onFinished != null)
        {
            EventDelegate.Add(tween.onFinished, onFinished);
        }
    }
}
