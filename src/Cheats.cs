/*
 * Debug teleports: F1 to F5 move the player to pointsOfInterest entries 0 to 4 under a fade, and a
 * flag blocks further presses until the current teleport finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cheats : MonoBehaviour
{
    [SerializeField] private GameObject Player;
    /// <summary>
    /// Each key reads a fixed index, so the array needs at least five entries; a null entry
    /// disables its key.
    /// </summary>
    [SerializeField] private GameObject[] pointsOfInterest;
    [SerializeField] private FadeToBlack fader;
    private bool buttonPressed;
   


    private void Update()
    {
        if (!buttonPressed)
        {
            if (Input.GetKeyDown(KeyCode.F1) && pointsOfInterest[0] != null)
            {
                StartCoroutine(CheatTeleport(0));
            }

            if (Input.GetKeyDown(KeyCode.F2) && pointsOfInterest[1] != null)
            {
                StartCoroutine(CheatTeleport(1));
            }

            if (Input.GetKeyDown(KeyCode.F3) && pointsOfInterest[2] != null)
            {
                StartCoroutine(CheatTeleport(2));
            }

            if (Input.GetKeyDown(KeyCode.F4) && pointsOfInterest[3] != null)
            {
                StartCoroutine(CheatTeleport(3));
            }

            if (Input.GetKeyDown(KeyCode.F5) && pointsOfInterest[4] != null)
            {
                StartCoroutine(CheatTeleport(4));
            }
        }
             
    }

    /// <summary>
    /// Sets the flag, starts a 1 s fade with a 1 s delay, moves the player after 0.5 s and accepts
    /// input again 0.5 s later.
    /// </summary>
    private IEnumerator CheatTeleport(int destination)
    {
        buttonPressed = true;
        fader.FadeInAndOutDelayed(1f, 1f);
        yield return new WaitForSeconds(.5f);
        Player.transform.position = pointsOfInterest[destination].transform.position;
        yield return new WaitForSeconds(.5f);
        buttonPressed = false;
    }
}
