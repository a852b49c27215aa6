using UnityEngine;
using TMPro;

/// <summary>
/// Counts elapsed play time from when this component starts updating and pushes it into the shared
/// score every frame, so the score always holds the latest value.
/// </summary>
public class GameTimer : MonoBehaviour
{
    public TextMeshProUGUI timerText; // Reference to the UI text element
    private float timePassed = 0f;
    void Update()
    {
        // Increment the timer based on the time since the last frame
        timePassed += Time.deltaTime;
        PlayerPref.myScore.timePassed = timePassed;

        // Format the elapsed time into minutes and seconds
        int minutes = Mathf.FloorToInt(timePassed / 60F);
        int seconds = Mathf.FloorToInt(timePassed % 60F);
        // Two digits of fractional seconds, e.g. 75.437 s gives minutes 1, seconds 15,
        // centiseconds 43, shown as 01:15:43.
        int centiseconds = Mathf.FloorToInt((timePassed * 100F) % 100F);

        // Display the formatted time in the UI Text element
        timerText.text = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, centiseconds);
    }
}
