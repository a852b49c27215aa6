/*
 * One-shot boss trigger: the first time the player enters, the boss starts its open-ended chase,
 * the tutorial label shows this area's text, the music switches to clip, and the text is cleared
 * after displayTime.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BossArea : MonoBehaviour
{
    private bool triggered;
    [SerializeField]
    private CatBossBehavior myBossCat;
    [SerializeField] private string text = "";

    //tutorial for start


    [SerializeField]
    private TextMeshProUGUI tutorial;
    [SerializeField] private float displayTime = 5f;
    [SerializeField]
    private AudioClip clip;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (!triggered)
            {
                myBossCat.BossSeesPlayer();
                tutorial.text = text;
                StartCoroutine(DisplayText());
                triggered = true;
                MusicManager.Instance.PlayMusic(clip);
            }
        }
    }

    IEnumerator DisplayText()
    {
        
        yield return new WaitForSeconds(displayTime);
        // Clears the label only if it still shows this text, so a message set by something else in
        // the meantime is not wiped.
        if(tutorial.text == text)
        {
            tutorial.text = "";
        }
    }
}
