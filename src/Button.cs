/*
 * UI actions: LoadLevel starts a two-second fade toward the given level index, and ExitGame quits
 * the application.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    [SerializeField] private FadeToBlack fader;

    public void LoadLevel(int level)
    {
        fader.FadeIn(2f, level);
    }

    public void ExitGame()
    {
        Debug.Log("*Possum screeches* -AAAAAAAAAAAHHHHHHHHH-");
        Application.Quit();
    }
}
