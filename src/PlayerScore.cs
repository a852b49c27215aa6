/// <summary>
/// Serializable tally of one run's results, filled in by PlayerController through
/// PlayerPref.myScore.
/// </summary>
[System.Serializable]
public class PlayerScore
{
    public float timePassed;
    public int pizzaFound;
    public int babies;
    public bool visitedHotel;
    public int strawberriesColl;
    public int strawberriesAte;
    public int trashScore;
    public int enemiesKilled;
    public bool possumAlive = true;
    public bool raccoonAlive = true;
}
