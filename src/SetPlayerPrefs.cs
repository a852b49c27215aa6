/*
 * Binds a UI slider to the static difficulty: Start shows the current value, and ChangeDifficulty
 * stores the slider value rounded to an int.
 */
using UnityEngine;

public class SetPlayerPrefs : MonoBehaviour
{
    private void Start()
    {
        gameObject.GetComponent<UnityEngine.UI.Slider>().value = PlayerPref.difficulty;

    }

    public void ChangeDifficulty()
    {
        PlayerPref.difficulty = Mathf.RoundToInt(gameObject.GetComponent<UnityEngine.UI.Slider>().value);
    }
}
