// The game's one scene, built in code as Unity would load it from the scene file: the camera, the interface,
// the game object and the editor's joint grid, the prefabs under an inactive root, the assets and the buttons'
// wiring. Art is blank placeholders. This is the host's part that Unity's scene loading does, not game code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene from code, again after every restart. The host clears the engine first,
/// and the prefabs field is overwritten before anything else reads it.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Root of every template. Make gives it no parent, so it stays switched off and is never among
    /// the roots switched on at the end of Build. Templates under it never wake; only the copies
    /// that other components instantiate from them do.
    /// </summary>
    static Transform prefabs;

    /// <summary>
    /// Builds every object switched off, then switches the roots on in order: Awake and OnEnable run then,
    /// Start on the first frame.
    /// </summary>
    public static void Build()
    {
        // Made first because the templates built below, in BuildInterface, Blob, Kit and Levels,
        // are all parented to it.
        prefabs = Make("Prefabs", null).transform;

        // The "MainCamera" tag is what lets Camera.main find this object, which Program's state
        // line reads for the camera height.
        GameObject camera = Make("MainCamera", null, 0, 1.9f, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        // Clip index i becomes its place in the array. Index 3, "flight", is 2 seconds long and
        // the others 0.3; BlobBehaviour plays sound 3 on every gesture jump.
        camera.AddComponent<CameraControl>().clips = new[] { "mass", "coin", "button", "flight", "bonus" }
            .Select((clip, i) => new AudioClip { name = clip, length = i == 3 ? 2f : 0.3f }).ToArray();
        // Children of the camera follow its height: the tiled 12 by 20 background, the kill zone 2
        // below and the dead zone 9 below.
        Look(Make("Background", camera.transform), "background", 12, 20, SpriteDrawMode.Tiled);
        Make("KillZone", camera.transform, 0, -2).AddComponent<KillZone>();
        GameObject deadZone = Make("DeadZone", camera.transform, 0, -9);
        deadZone.AddComponent<DeadZone>();
        // The dead zone is a 20 by 4 trigger, so it catches the blob anywhere across the view
        // below the camera.
        Trigger<BoxCollider2D>(deadZone).size = new Vector2(20, 4);

        // The four interface managers share one object and wake together when this root is
        // switched on.
        GameObject ui = Make("Interface", null);
        MainInterfaceManager mainInterface = ui.AddComponent<MainInterfaceManager>();
        AdManager ads = ui.AddComponent<AdManager>();
        StoreManager store = ui.AddComponent<StoreManager>();
        SkinManager shop = ui.AddComponent<SkinManager>();
        BuildInterface(ui.transform, mainInterface, ads, store, shop);

        // GameManager is added before BlobManager on the same object. BlobManager.Awake reads
        // GameManager.Instance and the loaded OpenedSkins array, which GameManager.Awake sets.
        GameObject game = Make("GameManager", null);
        GameManager gameManager = game.AddComponent<GameManager>();
        gameManager.interfaceReference = mainInterface;
        // GameManager.Awake hands this template to KillZone.SafePlatform; it has a solid 4 by 0.5
        // collider, not a trigger.
        gameManager.safePlatform = Make("SafePlatform", prefabs);
        Look(gameManager.safePlatform, "safe platform", 4, 0.5f);
        gameManager.safePlatform.AddComponent<BoxCollider2D>().size = new Vector2(4, 0.5f);
        // The first target is at height 15, and each SetNextTarget call adds the step:
        // SetNextTarget(15) sets 25.
        gameManager.targetHeight = 15;
        gameManager.targetStep = 10;
        // A 3-unit trigger circle, used only as BonusManager's magnetFieldPrefab.
        GameObject magnetField = Make("MagnetField", prefabs);
        magnetField.AddComponent<MagnetField>();
        Trigger<CircleCollider2D>(magnetField).radius = 3;
        BonusManager bonusManager = game.AddComponent<BonusManager>();
        bonusManager.magnetFieldPrefab = magnetField;
        bonusManager.magnetPower = 5;
        // Skins 0 to 35 from Blob. BlobManager.Awake resizes the saved skin arrays to this length
        // of 36.
        game.AddComponent<BlobManager>().Blobs = Enumerable.Range(0, 36).Select(Blob).ToArray();
        // Kit index 0 is Stone with rain and 1 is Sky with snow. GameManager.Start picks one by
        // the saved selectedEnvironmentId.
        game.AddComponent<EnvironmentManager>().kits = new[] { Kit("Stone", "Rain"), Kit("Sky", "Snow") };
        BlockManager blockManager = game.AddComponent<BlockManager>();
        blockManager.levelManager = Levels();
        // SpawnLevel puts block i at local height 10 times i, so a three-block level spans 0, 10
        // and 20.
        blockManager.blockHeight = 10;
        game.AddComponent<GestureSystem>();

        // A root of its own at x 12, away from the play area, used only through the editor's
        // messages.
        GameObject grid = Make("JointVisualizer", null, 12, 0);
        JointVisualizer joints = grid.AddComponent<JointVisualizer>();
        joints.SizeX = joints.SizeY = 2;
        joints.Iterations = 5;
        // Two triangles over the point indices 0 to 3, four points, which matches SizeX times
        // SizeY.
        joints.Triangles = new[] { 0, 2, 1, 2, 3, 1 };

        // Switching the roots on runs their Awake and OnEnable in this order: camera, interface,
        // game, grid. All of them are built by then, so each can find the others.
        foreach (GameObject root in new[] { camera, ui, game, grid }) root.SetActive(true);
    }

    /// <summary>
    /// Fills the references of the four interface managers; every panel and button here is a child
    /// of the interface root.
    /// </summary>
    static void BuildInterface(Transform ui, MainInterfaceManager mainInterface, AdManager ads, StoreManager store, SkinManager shop)
    {
        // The tutorial lives under the prefabs root, with its second slide switched off and one
        // empty button slot per slide.
        mainInterface.tutorialManager = ScriptableObject.CreateInstance<TutorialManager>();
        GameObject tutorial = Make("WatchAdsTutorial", prefabs);
        TutorialSlides slides = tutorial.AddComponent<TutorialSlides>();
        slides.Slides = new[] { Make("Slide 1", tutorial.transform), Make("Slide 2", tutorial.transform) };
        slides.Slides[1].SetActive(false);
        slides.ActiveButton = new Button[2];
        mainInterface.tutorialManager.WatchAdsTutorial = tutorial;
        mainInterface.environmentName = Label(ui, "EnvironmentName");
        // Starts switched off. GameManager.GameOver reads its activeSelf as the flag that a run is
        // already over.
        mainInterface.gameOverScreen = Make("GameOver", ui);
        mainInterface.gameOverScreen.SetActive(false);

        // Hidden until the StoreButton's listener shows it.
        GameObject storePanel = Make("Store", ui);
        storePanel.SetActive(false);
        // Each name is both the button's name and a parameterless method of StoreManager.
        // Delegate.CreateDelegate binds it by name, and a name with no such method throws
        // ArgumentException while the scene is built.
        foreach (string purchase in new[] { "BuyCoins", "BuyColorBundle", "BuyAnimalPack", "BuyFruitBundle", "BuySweetBundle",
                     "BuyHolidayBundle", "BuyStarterPack", "BuyCrystalDragon", "BuyRoboDragon", "BuyWatermeloDragon" })
            Press(storePanel.transform, purchase, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), store, purchase));
        // The restore button is kept on StoreManager and starts hidden.
        store.RestorePurchases = Press(storePanel.transform, "RestorePurchases", store.RestorePurchasesIOS).gameObject;
        store.RestorePurchases.SetActive(false);
        Press(ui, "DailyAd", mainInterface.WatchDailyAd);
        // Listeners run in the order they were added, so the interstitial is requested before it
        // is shown.
        Press(ui, "Interstitial", ads.RequestInterstitial, ads.ShowInterstitial);

        shop.StoreButton = Press(ui, "StoreButton", () => storePanel.SetActive(true));
        // With a null name, Press puts the Image and Button on the template itself. The sprite,
        // cost, moneyCost and ads/count children are added under it.
        shop.blobButtonPrefab = Make("BlobButton", prefabs);
        Press(shop.blobButtonPrefab.transform, null);
        Picture(shop.blobButtonPrefab.transform, "sprite");
        Label(shop.blobButtonPrefab.transform, "cost");
        Label(shop.blobButtonPrefab.transform, "moneyCost");
        Label(Make("ads", shop.blobButtonPrefab.transform).transform, "count");
        // Three empty category containers, Category 0 to 2, filled from the template.
        shop.skinList = Enumerable.Range(0, 3).Select(i => Make("Category " + i, ui).transform).ToArray();
        // Made with a RectTransform directly, not through Make, then parented to the interface.
        shop.border = new GameObject("Border", typeof(RectTransform)).transform;
        shop.border.SetParent(ui);
        shop.selectedDragon = Picture(ui, "SelectedDragon");
        shop.dragonName = Label(ui, "DragonName");
        shop.buyButtonCost = Label(ui, "BuyCost");
        shop.buyWithMoneyButtonCost = Label(ui, "MoneyCost");
        shop.rewardButtonText = Label(ui, "RewardText");
        // Five same-named segments each for the coin bar and the fuel bar.
        shop.CoinBar = Enumerable.Range(0, 5).Select(i => Picture(ui, "CoinBar")).ToArray();
        shop.FuelBar = Enumerable.Range(0, 5).Select(i => Picture(ui, "FuelBar")).ToArray();
        // Each action button gets its colour on its Image and starts hidden.
        shop.playButton = ActionButton(ui, "PlayButton", Color.green);
        shop.buyButton = ActionButton(ui, "BuyButton", Color.yellow);
        shop.adsButton = ActionButton(ui, "AdsButton", Color.blue);
        shop.moneyButton = ActionButton(ui, "MoneyButton", Color.red);
        shop.rewardButton = ActionButton(ui, "RewardButton", Color.white);
        shop.backLight1 = Picture(ui, "BackLight");
        shop.backLight2 = Picture(ui, "BackLight");
    }

    /// <summary>
    /// Skins in the shop's order: 0 is free, 7 and 8 open with ads, 9 and 10 are rewards of days 1 and 2,
    /// 16, 33 and 35 are bought with money, the rest with coins.
    /// </summary>
    static GameObject Blob(int id)
    {
        // Tagged "Blob". Made in id order, so a prefab's place in BlobManager.Blobs equals its id.
        GameObject blob = Make("Blob " + id, prefabs, tag: "Blob");
        Look(blob, "dragon " + id);
        BlobValues values = blob.AddComponent<BlobValues>();
        values.blobName = "Dragon " + id;
        // Only skin 0 starts available; BlobManager.Awake opens the others that the save lists.
        values.isAvilable = id == 0;
        // Ids 16, 33 and 35 open with money, 7 and 8 with ads, and all the others with coins, ids
        // 9 and 10 included.
        values.openType = id == 16 || id == 33 || id == 35 ? BlobValues.OpenType.Money
            : id == 7 || id == 8 ? BlobValues.OpenType.Ads : BlobValues.OpenType.Coin;
        // Ids 9 and 10 give 1000001 and 1000002, the rewards of days 1 and 2. Any other id costs
        // 200 per id, so id 5 costs 1000.
        values.cost = id == 9 || id == 10 ? 1000000 + id - 8 : 200 * id;
        // The price ends in .99 and grows with the last digit of the id: id 16 costs 6.99 and id
        // 33 costs 3.99.
        values.moneyCost = 0.99f + id % 10;
        // Id 7 needs 2 ads and id 8 needs 3; ids below 5 get zero or negative counts.
        values.adsCount = id - 5;
        // The multiplier cycles through 1, 2 and 3.
        values.CoinMultiplier = 1 + id % 3;
        // % and * bind alike and read left to right, so this is 3 + (id % 5) * 0.7, ranging from 3
        // for id 0 to 5.8 for id 4.
        values.mass = 3 + id % 5 * 0.7f;
        // A gesture sets the velocity to the swipe direction scaled to length 8.
        blob.AddComponent<BlobBehaviour>().jumpPower = 8;
        blob.AddComponent<Rigidbody2D>().gravityScale = 0.5f;
        blob.AddComponent<CircleCollider2D>();
        blob.AddComponent<TrailRenderer>().enabled = false;
        // BlobBehaviour.Start takes this child's ParticleSystem as the steam it plays in water.
        Make("Steam", blob.transform).AddComponent<ParticleSystem>();
        return blob;
    }

    /// <summary>
    /// Builds a kit whose platform and wall prefabs AdaptiveBlock puts in place of a block's
    /// templates, copying each template's sprite size onto them.
    /// </summary>
    static EnvironmentKit Kit(string name, string weather)
    {
        EnvironmentKit kit = Make(name, prefabs).AddComponent<EnvironmentKit>();
        kit.kitName = name;
        kit.background = new Sprite { name = name + " sky" };
        kit.platform = Make(name + "Platform", prefabs, tag: "Platform");
        // Both prefabs need a SpriteRenderer, because AdaptiveBlock copies the template's sprite
        // size onto the copy.
        Look(kit.platform, name + " platform", 2, 0.5f, SpriteDrawMode.Sliced);
        kit.platform.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.5f);
        // Besides the solid 2 by 0.5 collider, a taller 2 by 1.2 trigger around the platform.
        Trigger<BoxCollider2D>(kit.platform).size = new Vector2(2, 1.2f);
        kit.platform.AddComponent<CustomPlatform>();
        kit.wall = Make(name + "Wall", prefabs);
        Look(kit.wall, name + " wall", 0.5f, 10);
        kit.weatherParticles = Make(weather, prefabs);
        kit.weatherParticles.AddComponent<ParticleSystem>();
        return kit;
    }

    /// <summary>
    /// Three blocks: template platforms of each type and a wall; the pickups, water and pit stop; the teleport,
    /// chest and finish. Level 1 stacks them in that order, level 2 swaps the first two.
    /// </summary>
    static LevelManager Levels()
    {
        // One CustomPlatformClass shared by every template platform, holding the materials,
        // sprites and decoration prefabs.
        CustomPlatformClass props = ScriptableObject.CreateInstance<CustomPlatformClass>();
        props.iceMaterial = new PhysicsMaterial2D { name = "ice" };
        props.stickMaterial = new PhysicsMaterial2D { name = "stick" };
        props.bounceMaterial = new PhysicsMaterial2D { name = "bounce" };
        props.hightlightSprite = new Sprite { name = "highlight" };
        props.hightlightOffset = 0.1f;
        props.fallingMaskSprite = new Sprite { name = "crack" };
        props.icePrefab = Decoration("IceDecoration", SpriteDrawMode.Tiled);
        props.jumpPrefab = Decoration("JumpDecoration", SpriteDrawMode.Sliced);
        props.stickPrefab = Decoration("StickDecoration", SpriteDrawMode.Sliced);
        props.regeneratePrefab = Decoration("RegenerateDecoration", SpriteDrawMode.Simple);

        Transform platforms = Block("PlatformsBlock");
        // Positions are indexed by the enum's numeric value, so every PlatformType value must be
        // in 0 to 5.
        float[] x = { -6, -3, 3, 6, -7, 7 }, y = { 3, 7, 3, 7, 7, 3 };
        foreach (PlatformType type in Enum.GetValues(typeof(PlatformType)))
        {
            // Each template's sprite size, 3 by 0.5, carries over to the kit platform that
            // AdaptiveBlock puts in its place. SetPlatformBehaviour then copies this template's
            // settings.
            GameObject template = Make("Platform", platforms, x[(int)type], y[(int)type]);
            Look(template, "platform", 3, 0.5f, SpriteDrawMode.Sliced);
            template.AddComponent<BoxCollider2D>();
            CustomPlatform platform = template.AddComponent<CustomPlatform>();
            platform.customPlatformProps = props;
            platform.platformType = type;
            platform.positionOffset = new Vector2(2, 0);
            // Only a falling platform gets a delay, 0.5.
            platform.delay = type == PlatformType.falling ? 0.5f : 0;
        }
        // The "Wall" tag is what makes AdaptiveBlock swap it for the kit's wall.
        Look(Make("Wall", platforms, -9.5f, 5, "Wall"), "wall", 0.5f, 10);

        Transform bonuses = Block("BonusBlock");
        // A pickup with no IBonusObject hands its own name to BonusManager.ActivateBonus, so
        // "MassBonus", "Coin", "SlowMo", "Rocket" and "Magnet" pick the effect. Instantiate
        // renames only the block's root, so these children keep their names.
        Pickup("MassBonus", bonuses, -6, 2, "Bonus");
        Pickup("Coin", bonuses, -3, 2, "Coin");
        Pickup("Coin", bonuses, -5, 5, "Coin");
        Pickup("SlowMo", bonuses, 3, 2, "Bonus");
        Pickup("Rocket", bonuses, 6, 2, "Bonus");
        Pickup("Magnet", bonuses, -6, 6, "Bonus");
        // Plain triggers with their own components: water at (3, 6) and the pit stop at (7, 6).
        GameObject water = Make("Water", bonuses, 3, 6);
        water.AddComponent<WaterZone>();
        Trigger<BoxCollider2D>(water).size = new Vector2(3, 1);
        GameObject pitStop = Make("PitStop", bonuses, 7, 6);
        pitStop.AddComponent<PitStopTrigger>();
        Trigger<BoxCollider2D>(pitStop).size = new Vector2(2, 1);

        Transform goal = Block("GoalBlock");
        // The teleport at (-6, 3) leads to a receiver at (6, 8), turned 90 degrees, with an offset
        // of (0, 1).
        GameObject teleport = Make("Teleport", goal, -6, 3);
        Trigger<BoxCollider2D>(teleport);
        GameObject receiver = Make("Receiver", goal, 6, 8);
        receiver.transform.localRotation = Quaternion.Euler(0, 0, 90);
        receiver.AddComponent<TeleportReciever>().OffsetPosition = new Vector2(0, 1);
        teleport.AddComponent<Teleport>().reciever = receiver.transform;
        GameObject chest = Make("Chest", goal, -3, 6);
        Look(chest, "chest");
        Look(Make("Lid", chest.transform, 0, 0.4f), "chest lid");
        chest.AddComponent<ParticleSystem>().emissionRate = 20;
        Trigger<CircleCollider2D>(chest).radius = 0.7f;
        // The coin it hands out is a Coin pickup under the prefabs root, outside any block, so it
        // stays switched off.
        chest.AddComponent<Chest>().CoinPrefab = Pickup("Coin", prefabs, 0, 0, "Coin");
        GameObject finish = Make("Finish", goal, 3, 3);
        Trigger<BoxCollider2D>(finish).size = new Vector2(4, 1);
        Finish finishLine = finish.AddComponent<Finish>();
        // Fanfares sit 2 to either side of the finish and start switched off.
        finishLine.FanfareLeft = Make("FanfareLeft", finish.transform, -2, 0);
        finishLine.FanfareRight = Make("FanfareRight", finish.transform, 2, 0);
        foreach (GameObject fanfare in new[] { finishLine.FanfareLeft, finishLine.FanfareRight })
        {
            fanfare.AddComponent<ParticleSystem>();
            fanfare.SetActive(false);
        }

        LevelManager levels = ScriptableObject.CreateInstance<LevelManager>();
        levels.AllBlocks = new List<GameObject>();
        // Blocks are listed in the order platforms, bonuses and goal, so their indices are 0, 1
        // and 2.
        foreach (Transform block in new[] { platforms, bonuses, goal }) levels.AddBlockInList(block.gameObject);
        // Level 1 pays 500 and stacks 0, 1, 2. Level 2 pays 1000 and stacks 1, 0, 2: bonuses at
        // height 0, platforms at 10 and the goal at 20.
        levels.Levels = new List<Level> { Level("Level 1", 500, 0, 1, 2), Level("Level 2", 1000, 1, 0, 2) };
        return levels;
    }

    /// <summary>
    /// Each block index becomes one Block entry, in stacking order.
    /// </summary>
    static Level Level(string name, int reward, params int[] blocks) =>
        new Level { Name = name, Reward = reward, blocks = blocks.Select(i => new Block { index = i }).ToList() };

    static Transform Block(string name)
    {
        GameObject block = Make(name, prefabs);
        // Each block carries AdaptiveBlock, so every spawned copy swaps its templates for the
        // kit's on Start.
        block.AddComponent<AdaptiveBlock>();
        return block.transform;
    }

    static GameObject Decoration(string name, SpriteDrawMode mode)
    {
        GameObject decoration = Make(name, prefabs);
        Look(decoration, name, 1, 0.3f, mode);
        return decoration;
    }

    static GameObject Pickup(string name, Transform parent, float x, float y, string tag)
    {
        GameObject pickup = Make(name, parent, x, y, tag);
        Look(pickup, name);
        Trigger<CircleCollider2D>(pickup);
        return pickup;
    }

    /// <summary>
    /// A root object starts switched off, to be switched on once built; a child is on and follows its root.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged")
    {
        // Passing false to SetParent keeps the given position local to the parent; a null parent
        // makes it a root.
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(parent != null);
        return go;
    }

    /// <summary>
    /// Gives the object a blank sprite named after its art. Size and draw mode set how it is
    /// stretched.
    /// </summary>
    static void Look(GameObject go, string art, float width = 1, float height = 1, SpriteDrawMode mode = SpriteDrawMode.Simple)
    {
        SpriteRenderer look = go.AddComponent<SpriteRenderer>();
        look.sprite = new Sprite { name = art };
        look.size = new Vector2(width, height);
        look.drawMode = mode;
    }

    static T Trigger<T>(GameObject go) where T : Collider2D
    {
        T trigger = go.AddComponent<T>();
        // The returned collider lets callers set its size or radius in the same line.
        trigger.isTrigger = true;
        return trigger;
    }

    static Text Label(Transform parent, string name) => Make(name, parent).AddComponent<Text>();
    static Image Picture(Transform parent, string name) => Make(name, parent).AddComponent<Image>();

    static GameObject ActionButton(Transform parent, string name, Color color)
    {
        // Every action button has the Image that Press adds, which is what gets the colour.
        Button button = Press(parent, name);
        button.GetComponent<Image>().color = color;
        button.gameObject.SetActive(false);
        return button.gameObject;
    }

    /// <summary>
    /// A button with its image; a null name puts them on the parent itself.
    /// </summary>
    static Button Press(Transform parent, string name, params UnityAction[] onClick)
    {
        // A null name reuses the parent, so the parent takes the Image and Button.
        GameObject go = name == null ? parent.gameObject : Make(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // Listeners are added in array order and run in that order on a click.
        foreach (UnityAction action in onClick) button.onClick.AddListener(action);
        return button;
    }
}
