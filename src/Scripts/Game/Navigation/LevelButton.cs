/*
 * A menu button for one level: setting World, Level, IsUnlocked and MarkAsLastLevel updates its
 * label color, number and lock icon, and a click on an unlocked button hands the level's LevelId
 * to MenuButtonEvents.LevelButtonEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    private Level level;
    public Text LevelText;
    public Image LockSprite;
    private World world;

    private bool markAsLastLevel;

    public string LevelName
    {
        get
        {
            // Strips "level" and the world prefix from the id, e.g. "w2level3" with prefix "w2"
            // becomes "3".
            string name = Level.LevelId;
            name = name.Replace("level", string.Empty);
            if (world.LevelPrefix != string.Empty)
            {
                name = name.Replace(world.LevelPrefix, string.Empty);
            }
            return name;
        }
    }

    public Level Level
    {
        get { return level; }
        set
        {
            level = value;
            LevelText.text = level.levelNumber.ToString();
        }
    }

    public World World
    {
        get
        {
            return world;
        }
        set
        {
            world = value;
            LevelText.color = world.LevelColor;
        }
    }

    private bool isUnlocked;

    public bool IsUnlocked
    {
        get { return isUnlocked; }
        set
        {
            isUnlocked = value;
            UpdateButton();
        }
    }

    public bool MarkAsLastLevel
    {
        get { return markAsLastLevel; }
        set
        {
            markAsLastLevel = value;

            // Overrides the color set by the World setter, so it must be set after World to stay
            // green.
            if (markAsLastLevel)
            {
                LevelText.color = Color.green;
            }
        }
    }

    public string GetLoadLevelName()
    {
        return Level.LevelId;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateButton()
    {
        Button button = GetComponent<Button>();
        // A locked button cannot be clicked and shows the lock sprite in place of its number.
        button.interactable = IsUnlocked;
        LockSprite.gameObject.SetActive(!IsUnlocked);
        LevelText.gameObject.SetActive(IsUnlocked);
    }

    public void OnClick()
    {
        var name = GetLoadLevelName();

        // An empty id throws before the lock check, even on a locked button.
        if (string.IsNullOrEmpty(name))
        {
            throw new NullReferenceException("level is null");
        }

        if (!IsUnlocked)
        {
            return;
        }

        var MenuButtonEvents = FindObjectOfType<MenuButtonEvents>();
        MenuButtonEvents.LevelButtonEvent(name);
    }
}
