/*
 * Water hazard: when the player enters, it spawns a one-second splash at the player's x and the
 * water's own y, fades the screen, and damages the player, scaled by difficulty. If the player
 * still has health, it then moves them to a destination.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drowning : MonoBehaviour
{
    [SerializeField]
    private Transform destination;
    [SerializeField]
    [Range(1f, 3f)]
    private int drowningDmg = 1;
    [SerializeField]
    private FadeToBlack fader;

    [SerializeField]
    private int duration = 2;

    [SerializeField]
    private int fadeDelay = 1;

    [SerializeField]
    private GameObject splash;

    private GameObject player;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            player = collision.gameObject;
            Vector3 pos = new Vector3(player.transform.position.x, gameObject.transform.position.y, 0);
            Destroy(Instantiate(splash,pos, gameObject.transform.rotation), 1f);
            StartCoroutine(PlayerDrowning(duration));
           

        }
    }

    private IEnumerator PlayerDrowning(float duration)
    {
        fader.FadeInAndOutDelayed(duration, fadeDelay);
        PlayerController playerControl = player.GetComponent<PlayerController>();
        // Damage is drowningDmg times difficulty; for example, 1 × 3 = 3.
        playerControl.TakeDamage(drowningDmg * PlayerPref.difficulty, false);
        //if player dead stop this action here action handled in player controller
        if (playerControl.raccoonHealth > 0 || playerControl.possumHealth > 0)
        {
            // Waits half the fade duration plus fadeDelay: with 2 and 1, that is 1 + 1 = 2
            // seconds.
            yield return new WaitForSeconds((duration / 2) + fadeDelay);


            //bring player to destination
            player.transform.position = destination.position;

        }
       
    }
}
