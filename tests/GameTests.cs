/*
 * Drives menu, single-level, multiplayer and survival scenes through Scenes, Host.Frame,
 * Input.Press and Scenes.Run, and checks game state, panels, saved prefs, spawned tanks, shop
 * items and pickups. Tests share PlayerPrefs, Time.timeScale and scene objects, so the constructor
 * resets the first two and parallel runs are turned off for the assembly.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one and no saved
    /// progress or frozen time leaks from one test into the next.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
    }

    /// <summary>
    /// A loaded level waits in state None with time at 0 until button 0 is pressed and a frame
    /// passes, as the single-level test checks step by step.
    /// </summary>
    static Gameplay Started(string level, Gameplay.GameTyoe type)
    {
        var game = Scenes.Level(level, type);
        Host.Frame(0.1f);
        Input.Press(0);
        Host.Frame(0.1f);
        return game;
    }

    /// <summary>
    /// A panel counts as shown while its show_panel clip is playing, not by its alpha.
    /// </summary>
    static bool Shown(CanvasGroup panel) => panel.GetComponent<Animation>().IsPlaying("show_panel");

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>
    /// Tests index these and compare them in order, so they rely on the order the lookup returns.
    /// </summary>
    static LevelButton[] Buttons() => Object.FindObjectsOfType<LevelButton>();

    [Fact]
    public void MenuShowsTheFirstOpenWorldCyclesWorldsAndLoadsUnlockedLevels()
    {
        var panel = Scenes.Menu();
        Host.Frame(0.1f);
        // City opens first, with level 1 unlocked and green and level 2 locked and white.
        Assert.Equal("City", Find<LevelManager>().GetSelectedWorld().Name);
        Assert.Equal("City: streets full of enemy tanks.", panel.WorldTextName.text);
        Assert.Equal(new[] { "1", "2" }, Buttons().Select(b => b.LevelText.text));
        Assert.Equal(new[] { true, false }, Buttons().Select(b => b.IsUnlocked));
        Assert.Equal(new[] { Color.green, new Color(1, 1, 1) }, Buttons().Select(b => b.LevelText.color));

        // Stepping back from City selects Swamping Land, swaps which world menu is active and
        // starts a fade that is clear again after one second.
        panel.OnPrevWorkChange();
        Assert.Equal("Swamping Land", Find<LevelManager>().GetSelectedWorld().Name);
        Assert.True(GameObject.Find("Swamping Land Menu").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(GameObject.Find("City Menu").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Find<ScreenFade>().Overlay.alpha > 0);
        Scenes.Run(1);
        Assert.Equal(0, Find<ScreenFade>().Overlay.alpha);
        Assert.Equal("w4level1", Assert.Single(Buttons()).GetLoadLevelName());

        panel.OnNextWorkChange();
        Assert.Equal("City", Find<LevelManager>().GetSelectedWorld().Name);
        // A click on the locked level 2 leaves the menu loaded, while the unlocked level 1 loads
        // level1.
        Buttons()[1].OnClick();
        Assert.Equal("menu", Application.loadedLevelName);
        Buttons()[0].OnClick();
        Assert.Equal("level1", Application.loadedLevelName);
    }

    [Fact]
    public void IceWorldOpensOnceEveryCityLevelIsReached()
    {
        var panel = Scenes.Menu();
        Host.Frame(0.1f);
        panel.OnNextWorkChange();
        Assert.Equal(new[] { false, false }, Buttons().Select(b => b.IsUnlocked));
        // Reaching level2 for one frame makes the next menu open on Ice World, with Levels[2] and
        // its first button unlocked.
        Scenes.Level("level2", Gameplay.GameTyoe.Single);
        Host.Frame(0.1f);
        Scenes.Menu();
        Host.Frame(0.1f);
        Assert.Equal("Ice World", Find<LevelManager>().GetSelectedWorld().Name);
        Assert.True(Find<LevelManager>().Levels[2].isUnlocked);
        Assert.Equal(new[] { true, false }, Buttons().Select(b => b.IsUnlocked));
        Assert.Equal(Color.green, Buttons()[0].LevelText.color);
    }

    [Fact]
    public void SingleLevelIsFrozenUntilTheClickAndTheLastEnemyWins()
    {
        var game = Scenes.Level("level1", Gameplay.GameTyoe.Single);
        Host.Frame(0.1f);
        Host.Frame(0.1f);
        // Without a click, two frames show 3 enemies but leave the state at None and time stopped.
        Assert.Equal("3", game.enemyCounterText.text);
        Assert.Equal(Gameplay.GameState.None, game.currentGameState);
        Assert.Equal(0, Time.timeScale);
        Input.Press(0);
        Host.Frame(0.1f);
        Assert.True(game.isPlaying());
        Assert.Equal(1, Time.timeScale);

        // Removing the key means the final HasKey check can only pass if the win saves level1.
        PlayerPrefs.DeleteKey("level1");
        var enemies = Object.FindObjectsOfType<EnemyAI>();
        Scenes.Kill(game, enemies[0]);
        Scenes.Kill(game, enemies[1]);
        // Two kills of three don't end the level; after the third and 3 seconds, the win panel
        // shows and the Ads stub has counted one ad.
        Assert.False(game.isEnded());
        Scenes.Kill(game, enemies[2]);
        Assert.Equal("0", game.enemyCounterText.text);
        Scenes.Run(3);
        Assert.True(Shown(game.winPanel));
        Assert.False(Shown(game.losePanel));
        Assert.True(PlayerPrefs.HasKey("level1"));
        Assert.Equal(1, Find<Ads>().shownCount);
    }

    [Fact]
    public void DefeatAfterAWinReplacesTheWinPanelAndAWinAfterGameOverIsIgnored()
    {
        var game = Started("level1", Gameplay.GameTyoe.Single);
        // A win, a defeat half a second later, then another win: the defeat hides the win panel
        // and the last win changes nothing.
        game.SetGameOver(true, 0);
        Scenes.Run(0.5f);
        game.SetGameOver(false, 0);
        game.SetGameOver(true, 0);
        Scenes.Run(3);
        Assert.True(game.isEnded());
        Assert.Equal(0, game.winPanel.alpha);
        Assert.False(Shown(game.winPanel));
        Assert.True(Shown(game.losePanel));
    }

    [Fact]
    public void EscapePausesAndResumesUntilTheGameIsOver()
    {
        var game = Started("level1", Gameplay.GameTyoe.Single);
        Input.Press(KeyCode.Escape);
        Host.Frame(0.1f);
        Assert.Equal(Gameplay.GameState.Paused, game.currentGameState);
        // While paused, time is 0, the pause panel's alpha is 1 and the audio is stopped; the
        // second Escape restores all three.
        Assert.Equal(new object[] { 0f, 1f, false }, new object[] { Time.timeScale, game.pausePanel.alpha, game.audio.isPlaying });
        Input.Press(KeyCode.Escape);
        Host.Frame(0.1f);
        Assert.True(game.isPlaying());
        Assert.Equal(new object[] { 1f, 0f, true }, new object[] { Time.timeScale, game.pausePanel.alpha, game.audio.isPlaying });

        // After game over, the pause button no longer pauses.
        game.SetGameOver(false, 0);
        game.OnPauseClick();
        Assert.True(game.isEnded());
    }

    [Fact]
    public void MultiplayerStartsAtOnceKeepsTimeWhilePausedAndEquipsTheOwnTank()
    {
        // Although it is loaded as a single level, the arena with a Multiplayer object plays after
        // two frames without a click.
        var game = Scenes.Level("arena", Gameplay.GameTyoe.Single);
        Scenes.Add<Multiplayer>("Multiplayer");
        // The scene's Player tank gets a view that isn't this client's, and Mine gets one that is,
        // at (5,0,0).
        Find<TankController>().gameObject.AddComponent<PhotonView>();
        var mine = Scenes.Add<TankController>("Mine");
        mine.gameObject.AddComponent<PhotonView>().isMine = true;
        mine.transform.position = new Vector3(5, 0, 0);
        Host.Frame(0.1f);
        Host.Frame(0.1f);
        Assert.True(game.isPlaying());
        game.OnPauseClick();
        Assert.Equal(Gameplay.GameState.Paused, game.currentGameState);
        // Pausing multiplayer keeps time at 1, and no tank has been swapped yet.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { "Player", "Mine" }, Object.FindObjectsOfType<TankController>().Select(t => t.gameObject.name));

        // Only the owned Mine tank becomes a heavy tank, at its old position.
        Find<PlayerEquipment>().DefaultTank = "heavy";
        var tanks = Object.FindObjectsOfType<TankController>();
        Assert.Equal(new[] { "Player", "heavy tank" }, tanks.Select(t => t.gameObject.name));
        Assert.Equal(new Vector3(5, 0, 0), tanks[1].transform.position);
    }

    [Fact]
    public void SurvivalWavesCountDownSpawnAtPointsAndRepairThePlayer()
    {
        var game = Started("survival", Gameplay.GameTyoe.Survival);
        // The countdown starts at 4; after 4.5 seconds, wave 1 has one enemy at a Spawn point,
        // aimed at the player.
        Assert.Equal("4", game.TimerText.text);
        Scenes.Run(4.5f);
        Assert.False(game.TimerText.gameObject.activeSelf);
        var enemy = Assert.Single(game.enemyList);
        Assert.Contains(enemy.transform.position, Find<Spawn>().SpawnPoints.Select(p => p.position));
        var player = Find<TankController>();
        Assert.Same(player, enemy.Target);

        // Setting health to 10 makes the repair visible: 2.5 seconds after the wave panel, health
        // is 100, the countdown restarts and wave 2 brings two enemies.
        player.Health = 10;
        Scenes.Kill(game, enemy);
        Assert.True(game.survivalWaveCompletedPanel.gameObject.activeSelf);
        Assert.Equal("Wave 1 <color=orange>Completed</color>", game.SurvivalWaveText.text);
        Scenes.Run(2.5f);
        Assert.False(game.survivalWaveCompletedPanel.gameObject.activeSelf);
        Assert.Equal(100, player.Health);
        Assert.Equal("4", game.TimerText.text);
        Scenes.Run(4.5f);
        Assert.Equal(2, game.enemyList.Count);
    }

    [Fact]
    public void SurvivalDeathShowsTheKillsAndKeepsTheBestRecord()
    {
        var game = Started("survival", Gameplay.GameTyoe.Survival);
        Scenes.Run(4.5f);
        Scenes.Kill(game, game.enemyList[0]);
        // Losing after one kill shows, 3 seconds later, 1 enemy destroyed and a best record of 1.
        game.SetGameOver(false, 0);
        Scenes.Run(3);
        Assert.True(game.SurvivalStartGroup.activeSelf);
        Assert.Equal("Enemies destroyed:<color=white> 1</color>", game.SurvivalStatsText.text);
        Assert.Equal("Best record:<color=white> 1</color>", game.SurvivalStatsRecord.text);

        // A run with no kills shows 0 but keeps the record at 1, saved as SurvivalRecord through
        // ObscuredPrefs.
        game = Started("survival", Gameplay.GameTyoe.Survival);
        game.SetGameOver(false, 0);
        Scenes.Run(3);
        Assert.Equal("Enemies destroyed:<color=white> 0</color>", game.SurvivalStatsText.text);
        Assert.Equal("Best record:<color=white> 1</color>", game.SurvivalStatsRecord.text);
        Assert.Equal(1, ObscuredPrefs.GetInt("SurvivalRecord"));
    }

    [Fact]
    public void ShopFindsTanksTellsDefaultsAndKeepsOwnedItems()
    {
        Scenes.Level("level1", Gameplay.GameTyoe.Single);
        var shop = Find<Shop>();
        // Unknown names give null, light is the default, and heavy is owned only between
        // UnlockItem and DestroySaveThisItem.
        Assert.Null(shop.GetItemTank("missing"));
        var heavy = shop.GetItemTank("heavy");
        Assert.True(shop.itemIsDefault("light"));
        Assert.False(shop.itemIsDefault("heavy"));
        Assert.False(heavy.HaveThisItem());
        heavy.UnlockItem();
        Assert.True(heavy.HaveThisItem());
        heavy.DestroySaveThisItem();
        Assert.False(heavy.HaveThisItem());
    }

    [Fact]
    public void EquipmentPutsTheChosenTankInThePlayersPlace()
    {
        Scenes.Level("level1", Gameplay.GameTyoe.Single);
        // Two frames replace the player with one light tank at the player's position (3,0,0).
        Find<TankController>().transform.position = new Vector3(3, 0, 0);
        Host.Frame(0.1f);
        Host.Frame(0.1f);
        var tank = Assert.Single(Object.FindObjectsOfType<TankController>());
        Assert.Equal("light tank", tank.gameObject.name);
        Assert.Equal(new Vector3(3, 0, 0), tank.transform.position);

        // Setting DefaultTank swaps in the heavy tank at once, with no frame in between.
        Find<PlayerEquipment>().DefaultTank = "heavy";
        Assert.Equal("heavy", Find<PlayerEquipment>().DefaultTank);
        Assert.Equal("heavy tank", Assert.Single(Object.FindObjectsOfType<TankController>()).gameObject.name);
    }

    [Fact]
    public void PickupHandedOutIsOneOfTheList()
    {
        Scenes.Level("level1", Gameplay.GameTyoe.Single);
        var manager = Find<PickUpManager>();
        // The loop checks only that each pickup comes from PickupList, not how often each one
        // comes up.
        for (int i = 0; i < 20; i++)
        {
            Assert.Contains(manager.GetRandomPickup(), manager.PickupList);
        }
    }
}
