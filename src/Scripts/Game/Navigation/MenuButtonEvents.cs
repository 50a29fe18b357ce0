/*
 * LevelButtonEvent loads the scene named by its string argument.
 */
using UnityEngine;

public class MenuButtonEvents : MonoBehaviour
{
    public void LevelButtonEvent(string levelName)
    {
        Application.LoadLevel(levelName);
    }
}
