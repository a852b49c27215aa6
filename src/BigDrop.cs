/*
 * When the player enters this trigger, a fade of duration seconds starts after delay. Halfway
 * through duration the music switches to clip if one is set; with duration 1, the music changes
 * after 0.5 s.
 */
using System.Collections;
using UnityEngine;

public class BigDrop : MonoBehaviour
{
    private IEnumerator Teleportation(float duration)
    {
        fader.FadeInAndOutDelayed(duration, delay);
        yield return new WaitForSeconds(duration/2);
        if (clip != null)
        {
            MusicManager.Instance.PlayMusic(clip);
        }
    }

    [SerializeField] private float duration =1f;
    [SerializeField] private float delay =1f;
    [SerializeField] private FadeToBlack fader;
    [SerializeField] private AudioClip clip;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            StartCoroutine(Teleportation(duration));
        }
    }
}
