/*
 * Counts down whole seconds: StartTimer runs a coroutine that hands each remaining count to the
 * first active Gameplay's OnTimeTick, one second apart, then calls TimeExpired.
 */
using System.Collections;
using UnityEngine;

public class TimeController : MonoBehaviour
{
    public enum TimerOptionsEnum
    {
        Decrement,
    }

    public void StartTimer(int seconds, TimerOptionsEnum option)
    {
        StartCoroutine(Countdown(seconds));
    }

    IEnumerator Countdown(int seconds)
    {
        Gameplay gameplay = FindObjectOfType(typeof(Gameplay)) as Gameplay;
        // StartTimer(3) ticks 3, 2, 1; zero or less goes straight to TimeExpired.
        for (int left = seconds; left > 0; left--)
        {
            gameplay.OnTimeTick(left);
            yield return new WaitForSeconds(1f);
        }

        gameplay.TimeExpired();
    }
}
