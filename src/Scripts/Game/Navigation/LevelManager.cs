/*
 * Holds the world and level lists and derives progress from saved keys: Awake assigns each level
 * to a world, numbers the levels, computes which worlds are complete and marks the last reachable
 * level. Unlock rules live in IsLevelCompleted, which LevelsPanel also calls for each button.
 * SelectedWorld is the cursor that the prev and next methods move with wraparound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class World
{
    public string Name;
    public string LevelPrefix;
    public Color LevelColor = new Color(1, 1, 1);
    public string MenuSceneGameObjectName;
    public bool isCompleted;
}

[Serializable]
public class Level
{
    [HideInInspector]
    public World World;

    [HideInInspector]
    public int levelNumber;

    public string LevelId = "level1";

    public bool isUnlocked;

    [HideInInspector]
    public bool isCompleted;

    [HideInInspector]
    public bool MarkAsLastLevel;

}

public class LevelManager : MonoBehaviour
{
    public List<World> Worlds;

    public List<Level> Levels;

    void Awake()
    {
        ParseWorldPrefix();
    }

    private void ParseWorldPrefix()
    {
        foreach (World world in Worlds)
        {
            foreach (Level level in Levels)
            {
                // A world with an empty prefix assigns every level to the first world, overwriting
                // earlier assignments; prefixed worlds claim levels whose id contains their
                // prefix. E.g. City with "" then Ice World with "w2": all levels go to City, then
                // "w2level1" moves to Ice World.
                if (world.LevelPrefix != string.Empty)
                {
                    if (level.LevelId.Contains(world.LevelPrefix))
                    {
                        level.World = world;
                    }
                }
                else
                {
                    level.World = Worlds.First();

                }
            }
        }

        for (int i = 0; i < Levels.Count; i++)
        {
            Level level = Levels[i];
            // Numbers run across the whole list, not per world, e.g. with 10 City levels the first
            // Ice World level shows 11.
            level.levelNumber = i + 1;
        }

        foreach (World world in Worlds)
        {
            bool pass = true;
            foreach (Level l in Levels)
            {
                // Unlock flags are recomputed in each world's pass, so a world's first level reads
                // the isCompleted that an earlier pass set for the preceding world; world order
                // therefore matters.
                l.isUnlocked = IsLevelCompleted(l);
                if (l.isUnlocked == false && l.World.Name == world.Name)
                {
                    pass = false;
                }
            }
            // A world counts as complete when every one of its levels is unlocked.
            world.isCompleted = pass;
        }

        for (int i = 0; i < Levels.Count; i++)
        {
            Level level = Levels[i];

            if(level == null)
            {
                continue;
            }

            int next = i + 1;

            if (next < Levels.Count)
            {
                Level nextLevel = Levels[next];
                // Marks the first level whose successor is still locked, then stops; if every
                // following level is unlocked, none is marked.
                if (IsLevelCompleted(nextLevel))
                {
                    continue;
                }

                Debug.Log("Mark as last " + level.LevelId);
                level.MarkAsLastLevel = true;
                break;
            }
        }
    }

    public bool IsLevelCompleted(Level level)
    {
        // A level is unlocked by its own saved key, or, for each later world's first level, by the
        // world name plus the previous world being complete; City's level1 is always open.
        return PlayerPrefs.HasKey(level.LevelId) || (level.LevelId == "level1" && level.World.Name == "City") || (level.LevelId == "w2level1" && level.World.Name == "Ice World" && Worlds.First().isCompleted) || (level.LevelId == "w3level1" && level.World.Name == "Desert" && Worlds[1].isCompleted) || (level.LevelId == "w4level1" && level.World.Name == "Swamping Land" && Worlds[2].isCompleted);
    }

    private World SelectedWorld;

    public World GetSelectedWorld()
    {
        return SelectedWorld;
    }

    public World GetNotReachedWorld()
    {
        World notReached = null;
        foreach (World world in Worlds)
        {
            if (!world.isCompleted)
            {
                notReached = world;
                break;
            }
        }

        // Falls back to the last world when all are complete.
        return notReached ?? Worlds.Last();
    }

    public void SelectPrevWorld()
    {
        SelectWorld(GetNextWorld(SelectedWorld, true));
    }

    public void SelectNextWorld()
    {
        SelectWorld(GetNextWorld(SelectedWorld));
    }

    public World GetNextWorld(bool prev = false)
    {
        return GetNextWorld(SelectedWorld, prev);
    }

    public World GetNextWorld(World CurrentWorld, bool prev = false)
    {
        // Index stays 0 when CurrentWorld is not in the list, so a null selection steps to index 1
        // or wraps to the last world.
        int index = 0;

        for (int i = 0; i < Worlds.Count; i++)
        {
            if (Worlds[i] == CurrentWorld)
            {
                index = i;
                break;
            }
        }

        if (prev)
        {
            index--;
            if (index < 0)
            {
                index = Worlds.Count - 1;
            }
        }
        else
        {
            // Wraps at both ends, e.g. with 4 worlds next from index 3 gives 0 and prev from 0
            // gives 3.
            index++;
            if (index >= Worlds.Count)
            {
                index = 0;
            }
        }

        return Worlds[index];
    }

    public void SelectWorld(World world)
    {
        Debug.Log(world.Name);
        SelectedWorld = world;
    }
}
