using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fades the black screen held by FadeInOut on this object in and out.
/// </summary>
public class FadeToBlack : MonoBehaviour
{
    /// <summary>
    /// Fades to black over duration, then loads the scene with index level.
    /// </summary>
    public void FadeIn(float duration, int level)
    {
        StartCoroutine(FadeInAndLoad(duration, level));
    }

    /// <summary>
    /// Fades to black over half the duration, stays black for delay, then fades back over the other
    /// half; callers act while the screen is black.
    /// </summary>
    public void FadeInAndOutDelayed(float duration, float delay)
    {
        StartCoroutine(FadeInAndOut(duration, delay));
    }

    private IEnumerator FadeInAndLoad(float duration, int level)
    {
        IEnumerator fade = Fade(0f, 1f, duration);
        while (fade.MoveNext())
        {
            yield return fade.Current;
        }
        SceneManager.LoadScene(level);
    }

    private IEnumerator FadeInAndOut(float duration, float delay)
    {
        IEnumerator fade = Fade(0f, 1f, duration / 2);
        while (fade.MoveNext())
        {
            yield return fade.Current;
        }
        yield return new WaitForSeconds(delay);
        fade = Fade(1f, 0f, duration / 2);
        while (fade.MoveNext())
        {
            yield return fade.Current;
        }
    }

    private IEnumerator Fade(float from, float to, float duration)
    {
        Image blackscreen = GetComponent<FadeInOut>().blackscreen;
        Color color = blackscreen.color;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            color.a = from + (to - from) * t / duration;
            blackscreen.color = color;
            yield return null;
        }
        color.a = to;
        blackscreen.color = color;
    }
}
