using UnityEngine;

// The host's part of the engine: builds the level, then plays it on the stand-in's loop, pressing
// keys as a player would.
Level level = new Level();
Random.InitState(1);

// Walk right over the spawned trash, then jump.
Input.SetAxis("Horizontal", 1);
Loop.Run(1.2f);
Input.SetAxis("Horizontal", 0);
Input.Press(KeyCode.Space);
Loop.Run(0.1f);
Input.Release(KeyCode.Space);
Loop.Run(1.5f);

// Throw trash at the rat until it dies.
for (int i = 0; i < 6 && PlayerPref.myScore.enemiesKilled == 0; i++)
{
    Level.Tap(KeyCode.Mouse0);
    Loop.Run(1.5f);
}

// Swap to the raccoon and walk into the cat's sight.
Level.Tap(KeyCode.Tab);
Input.SetAxis("Horizontal", 1);
Loop.Run(4.5f);
Input.SetAxis("Horizontal", 0);
Loop.Run(4f);

PlayerScore score = PlayerPref.myScore;
Debug.Log("Timer: " + level.timer.timerText.text);
Debug.Log("Trash: " + level.ui.trashScoreText.text);
Debug.Log("Possum health: " + level.player.possumHealth + ", raccoon health: " + level.player.raccoonHealth);
Debug.Log("Score: time " + score.timePassed + ", pizza " + score.pizzaFound + ", babies " + score.babies
    + ", hotel " + score.visitedHotel + ", strawberries " + score.strawberriesColl + "/" + score.strawberriesAte
    + ", trash " + score.trashScore + ", enemies killed " + score.enemiesKilled
    + ", possum alive " + score.possumAlive + ", raccoon alive " + score.raccoonAlive);
