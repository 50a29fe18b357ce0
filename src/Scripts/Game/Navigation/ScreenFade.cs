/*
 * Fades an overlay out: FadeOut restarts Fade on the first active ScreenFade, which sets alpha to
 * 1, lowers it by deltaTime / seconds each frame and snaps it to 0 at 0.05 or below.
 */
using System.Collections;
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
    public CanvasGroup Overlay;

    public static void FadeOut(float seconds)
    {
        ScreenFade screenFade = FindObjectOfType(typeof(ScreenFade)) as ScreenFade;
        screenFade.StopCoroutine("Fade");
        screenFade.StartCoroutine("Fade", seconds);
    }

    IEnumerator Fade(float seconds)
    {
        Overlay.alpha = 1;
        while (Overlay.alpha > 0)
        {
            Overlay.alpha -= Time.deltaTime / seconds;
            if (Overlay.alpha <= 0.05f)
                Overlay.alpha = 0;
            yield return false;
        }
    }
}
