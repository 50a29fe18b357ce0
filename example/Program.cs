// The start: plays the menu, a single-player level and a survival level as Unity would, and prints what the game shows.
using UnityEngine;
using Object = UnityEngine.Object;

var panel = Scenes.Menu();
// One frame runs Awake and Start of the new menu behaviours before anything is read.
Host.Frame(0.1f);
var manager = Object.FindObjectOfType<LevelManager>();
void PrintMenu()
{
    // GameObject.Find only matches active objects, and child 0 is the Model object that
    // Scenes.World puts under each world's menu object.
    Console.WriteLine($"World: {manager.GetSelectedWorld().Name} - {panel.WorldTextName.text} (menu object shown: {GameObject.Find(manager.GetSelectedWorld().MenuSceneGameObjectName).transform.GetChild(0).gameObject.activeSelf})");
    foreach (var button in Object.FindObjectsOfType<LevelButton>())
    {
        Console.WriteLine($"  level {button.LevelText.text}: {(button.IsUnlocked ? "open" : "locked")}, {button.LevelText.color}");
    }
}
PrintMenu();
// The menu is printed before and after this call so the two lists can be compared.
panel.OnNextWorkChange();
PrintMenu();
Console.WriteLine($"Screen fade: {Object.FindObjectOfType<ScreenFade>().Overlay.alpha}");
panel.OnPrevWorkChange();
foreach (var id in new[] { "level2", "level1" })
{
    // First throws if no button answers to the id; the clicks go level2 first, then level1.
    Object.FindObjectsOfType<LevelButton>().First(b => b.GetLoadLevelName() == id).OnClick();
    Console.WriteLine($"Clicked {id}: loaded level is {Application.loadedLevelName}");
}

// Application.LoadLevel inside Scenes.Level drops the menu objects, so only the new level's
// objects are found after this.
var game = Scenes.Level("level1", Gameplay.GameTyoe.Single);
Host.Frame(0.1f);
Console.WriteLine($"Enemies: {game.enemyCounterText.text}, state {game.currentGameState}, time scale {Time.timeScale}");
// Mouse button 0 is down only during the next Host.Frame.
Input.Press(0);
Host.Frame(0.1f);
Console.WriteLine($"Click: state {game.currentGameState}");
for (int i = 0; i < 2; i++)
{
    // Each press needs its own frame, because Input keeps a key down for one frame only.
    Input.Press(KeyCode.Escape);
    Host.Frame(0.1f);
    Console.WriteLine($"Escape: state {game.currentGameState}, time scale {Time.timeScale}, music {game.audio.isPlaying}");
}
Console.WriteLine($"Player drives: {Object.FindObjectOfType<TankController>().gameObject.name}");
Object.FindObjectOfType<PlayerEquipment>().DefaultTank = "heavy";
Console.WriteLine($"Chose heavy, player drives: {Object.FindObjectOfType<TankController>().gameObject.name}");
Console.WriteLine($"Random pickup: {Object.FindObjectOfType<PickUpManager>().GetRandomPickup().gameObject.name}");
// FindObjectsOfType returns an array, so destroying enemies does not disturb the loop.
foreach (var enemy in Object.FindObjectsOfType<EnemyAI>())
{
    Scenes.Kill(game, enemy);
    Console.WriteLine($"Enemy destroyed: {game.enemyCounterText.text} left");
}
// About 30 frames of 0.1 s each.
Scenes.Run(3);
Console.WriteLine($"Win panel shown: {game.winPanel.GetComponent<Animation>().IsPlaying("show_panel")}, level1 saved: {PlayerPrefs.HasKey("level1")}, ads shown: {Object.FindObjectOfType<Ads>().shownCount}");

game = Scenes.Level("survival", Gameplay.GameTyoe.Survival);
Host.Frame(0.1f);
Input.Press(0);
for (int i = 0; i < 5; i++)
{
    Console.WriteLine($"Countdown: {(game.TimerText.gameObject.activeSelf ? game.TimerText.text : "-")}");
    Scenes.Run(1);
}
foreach (var enemy in game.enemyList)
{
    Console.WriteLine($"Wave 1: {enemy.gameObject.name} at {enemy.transform.position}, aiming at {enemy.Target.gameObject.name}");
}
Object.FindObjectOfType<TankController>().Health = 40;
// ToList iterates over a copy, so the loop does not rely on enemyList staying unchanged while
// enemies are killed.
foreach (var enemy in game.enemyList.ToList())
{
    Scenes.Kill(game, enemy);
}
Console.WriteLine(game.SurvivalWaveText.text);
Scenes.Run(7);
Console.WriteLine($"Player health: {Object.FindObjectOfType<TankController>().Health}; wave 2 enemies: {game.enemyList.Count}");
Scenes.Kill(game, game.enemyList[0]);
game.SetGameOver(false, 0);
Scenes.Run(3);
Console.WriteLine($"{game.SurvivalStatsText.text} / {game.SurvivalStatsRecord.text}");
