// The host's part: each scene's objects and inspector values, built in code as a scene file would hold them.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The new GameObject joins Host.Scene in its constructor; with no parent it stays a root, and
    /// it gets one T besides its Transform.
    /// </summary>
    public static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Steps in 0.1 s frames until the summed time reaches seconds, so Run(1) gives about 10
    /// frames; zero or less runs none.
    /// </summary>
    public static void Run(float seconds)
    {
        for (float time = 0; time < seconds; time += 0.1f)
        {
            Host.Frame(0.1f);
        }
    }

    // what a destroyed enemy does; shots and damage are not in the game's code
    public static void Kill(Gameplay game, EnemyAI enemy)
    {
        // Destroy takes the enemy and its children out of the scene at once, so later
        // FindObjectsOfType calls no longer return it.
        game.DecreaseEnemiesCount(enemy);
        UnityEngine.Object.Destroy(enemy.gameObject);
    }

    public static LevelsPanel Menu()
    {
        // This goes first because it clears the scene and all coroutines; anything built before it
        // would be lost.
        Application.LoadLevel("menu");
        var manager = Add<LevelManager>("LevelManager");
        manager.Worlds = new List<World>
        {
            World("City", "", new Color(1, 1, 1)),
            World("Ice World", "w2", new Color(0, 1, 1)),
            World("Desert", "w3", new Color(1, 0.8f, 0)),
            World("Swamping Land", "w4", new Color(0.4f, 0.6f, 0.2f)),
        };
        // Six Level entries, one per space-separated id.
        manager.Levels = "level1 level2 w2level1 w2level2 w3level1 w4level1".Split(' ').Select(id => new Level { LevelId = id }).ToList();
        var panel = Add<LevelsPanel>("LevelsPanel");
        panel.WorldTextName = Add<Text>("WorldTextName");
        panel.ButtonReference = Add<LevelButton>("LevelButton");
        panel.ButtonReference.gameObject.AddComponent<Button>();
        panel.ButtonReference.LevelText = Add<Text>("LevelText", panel.ButtonReference.gameObject);
        panel.ButtonReference.LockSprite = Add<Image>("LockSprite", panel.ButtonReference.gameObject);
        // The template button is inactive, so it and its children are out of Live and
        // FindObjectsOfType does not list it.
        panel.ButtonReference.gameObject.SetActive(false);
        panel.ScrollView = Add<RectTransform>("ScrollView");
        Add<MenuButtonEvents>("MenuButtonEvents");
        var fade = Add<ScreenFade>("ScreenFade");
        fade.Overlay = Add<CanvasGroup>("Overlay");
        // Starts fully clear; a CanvasGroup's alpha otherwise defaults to 1.
        fade.Overlay.alpha = 0;
        return panel;
    }

    static World World(string name, string prefix, Color color)
    {
        // Each world gets a root object named after it plus " Menu", holding one child, Model.
        new GameObject("Model").transform.parent = new GameObject(name + " Menu").transform;
        return new World { Name = name, LevelPrefix = prefix, LevelColor = color, MenuSceneGameObjectName = name + " Menu" };
    }

    public static Gameplay Level(string name, Gameplay.GameTyoe type)
    {
        Application.LoadLevel(name);
        var game = Add<Gameplay>("Gameplay");
        game.GameType = type;
        // Component.audio looks on the component's own object, so the source must sit next to
        // Gameplay.
        game.gameObject.AddComponent<AudioSource>();
        game.WinSound = new AudioClip { name = "win" };
        game.LoseSound = new AudioClip { name = "lose" };
        game.ingamePanel = Panel("IngamePanel");
        game.winPanel = Panel("WinPanel");
        game.losePanel = Panel("LosePanel");
        game.pausePanel = Panel("PausePanel");
        game.survivalWaveCompletedPanel = Panel("WaveCompletedPanel");
        game.startText = Add<Text>("StartText");
        game.enemyCounterText = Add<Text>("EnemyCounter");
        game.SurvivalStartGroup = new GameObject("SurvivalStartGroup");
        game.SurvivalStartGroup.SetActive(false);
        game.SurvivalWaveText = Add<Text>("SurvivalWaveText");
        game.SurvivalStatsText = Add<Text>("SurvivalStatsText");
        game.SurvivalStatsRecord = Add<Text>("SurvivalStatsRecord");
        game.TimerText = Add<Text>("TimerText");
        Add<TankController>("Player");
        var shop = Add<Shop>("Shop");
        shop.AlwaysHaveItem = new List<string> { "light" };
        shop.Tanks = new List<ShopItemTank> { Tank("light", 0), Tank("heavy", 500) };
        // Shares the Shop object, so GetComponent from either finds the other.
        shop.gameObject.AddComponent<PlayerEquipment>();
        Add<PickUpManager>("PickUpManager").PickupList = new List<Pickups_Base> { Prefab<Pickups_Base>("HealthPickup"), Prefab<Pickups_Base>("AmmoPickup") };
        Add<Ads>("Ads");
        Add<AndroidGoogleAnalytics>("Analytics");
        // Single levels get three enemies in the scene; other types get a TimeController, a Spawn
        // with points and enemy prefabs instead.
        if (type == Gameplay.GameTyoe.Single)
        {
            for (int i = 1; i <= 3; i++)
            {
                Add<EnemyAI>("Enemy" + i);
            }
        }
        else
        {
            Add<TimeController>("TimeController");
            var spawn = Add<Spawn>("Spawn");
            spawn.SpawnPoints = new List<Transform>();
            for (int i = 1; i <= 3; i++)
            {
                var point = new GameObject("SpawnPoint" + i).transform;
                // Points sit at x = 10, 20 and 30.
                point.position = new Vector3(i * 10, 0, 0);
                spawn.SpawnPoints.Add(point);
            }
            game.enemyListReference = new List<GameObject> { Prefab<EnemyAI>("LightEnemy").gameObject, Prefab<EnemyAI>("HeavyEnemy").gameObject };
        }
        return game;
    }

    static CanvasGroup Panel(string name)
    {
        var panel = Add<CanvasGroup>(name);
        // The indexer makes the show_panel state on first use, so this both adds it and sets its
        // length.
        panel.gameObject.AddComponent<Animation>()["show_panel"].length = 0.5f;
        return panel;
    }

    static ShopItemTank Tank(string id, int price)
    {
        return new ShopItemTank { Id = id, Price = price, Prefab = Prefab<TankController>(id + " tank") };
    }

    static T Prefab<T>(string name) where T : Component, new()
    {
        // Host.Prefab takes the new object out of the scene, so the component is neither found nor
        // updated until Instantiate copies it.
        return Host.Prefab(new GameObject(name)).AddComponent<T>();
    }
}
