using TMPro;
using UnityEngine;

public class UIInteraction : MonoBehaviour
{
    private int trashScore;

    public TextMeshProUGUI trashScoreText;//Trash Get Text

    /// <summary>
    /// Replaces the shown count rather than adding to it, so callers pass the running total.
    /// </summary>
    public void UpdateTrashScore(int i)
    {
        trashScore = i;
        trashScoreText.text = trashScore.ToString();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Shows zero until the first update.
        trashScoreText.text = trashScore.ToString();
    }
}
