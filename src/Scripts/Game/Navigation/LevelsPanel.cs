/*
 * Drives the level-select menu: Start selects the first incomplete world, and each world change
 * rebuilds the level buttons, retitles the panel and swaps which world's scene object is shown.
 * Button state comes from LevelManager, whose Awake parsing Unity runs before this Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelsPanel : MonoBehaviour
{
    private LevelManager _levelManager;
    public Text WorldTextName;
    public LevelButton ButtonReference;
    public RectTransform ScrollView;

    void Awake()
    {
        _levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
    }

    private List<LevelButton> LevelsButtons = new List<LevelButton>();

    void Start()
    {
        _levelManager.SelectWorld(_levelManager.GetNotReachedWorld());

        OnLevelSelected(false);
    }

    void GenerateLevels()
    {
        // Only builds buttons in the scene named "menu".
        if (Application.loadedLevelName != "menu")
        {
            return;
        }

        var world = _levelManager.GetSelectedWorld();

        // Old buttons are destroyed first so switching worlds does not stack lists.
        foreach (var item in LevelsButtons)
        {
            if (item != null)
                Destroy(item.gameObject);
        }

        LevelsButtons.Clear();

        var levels = _levelManager.Levels;
        foreach (var level in levels)
        {
            if (level.World != world)
            {
                continue;
            }

            GameObject instance = Instantiate(ButtonReference.gameObject, ScrollView.transform.position, ScrollView.transform.rotation) as GameObject;
            instance.transform.parent = ScrollView.transform;
            // Reparenting through transform.parent keeps world scale, so local scale is reset to
            // one to match the scroll view.
            instance.transform.localScale = Vector3.one;
            instance.gameObject.SetActive(true);

            var levelButton = instance.gameObject.GetComponent<LevelButton>();
            // MarkAsLastLevel is applied after World so its green color is not overwritten.
            levelButton.World = world;
            levelButton.Level = level;
            levelButton.IsUnlocked = _levelManager.IsLevelCompleted(level);
            levelButton.MarkAsLastLevel = level.MarkAsLastLevel;

            LevelsButtons.Add(levelButton);
        }
    }

    public void OnNextWorkChange()
    {
        _levelManager.SelectNextWorld();
        OnLevelSelected();
    }

    void OnLevelSelected(bool fade = true)
    {
        GenerateLevels();

        var world = _levelManager.GetSelectedWorld();

        WorldTextName.text = I2.Loc.ScriptLocalization.Get("Description" + _levelManager.GetSelectedWorld().Name);
        WorldTextName.color = world.LevelColor;

        // Without a scene object name the title still updates, but no object swap or fade happens.
        if (world.MenuSceneGameObjectName == string.Empty)
        {
            return;
        }

        foreach (World w in _levelManager.Worlds)
        {
            GameObject obj = GameObject.Find(w.MenuSceneGameObjectName);

            if (obj != null)
            {
                // Hides the first child of every world's scene object, then shows only the
                // selected one's.
                obj.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        GameObject t = GameObject.Find(world.MenuSceneGameObjectName);

        if (t != null)
        {
            t.transform.GetChild(0).gameObject.SetActive(true);
        }

        if (fade)
        {
            ScreenFade.FadeOut(0.5f);
        }
    }

    public void OnPrevWorkChange()
    {
        _levelManager.SelectPrevWorld();
        OnLevelSelected();
    }
}
