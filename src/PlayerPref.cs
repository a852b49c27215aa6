/*
 * Keeps a single settings object alive across scene loads and holds static shared state: the score
 * record, difficulty and volume. Later copies destroy themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPref : MonoBehaviour
{
    [Range(1, 3)][SerializeField] private int difficultySetting = 1;

    private static PlayerPref instance;

    public static PlayerScore myScore;

    public static int difficulty = 1;
    public static float volume = 100;




    void Awake()
    {

        if(myScore == null)
        {
            myScore = new PlayerScore();
        }
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

        }
        else
        {
            Destroy(gameObject);
        }

    }


}
