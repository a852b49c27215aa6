/*
 * Drives the cat, boss cat and rat enemies inside a built Level by stepping the game loop and
 * checking velocities, facing scale, health, kill counts, logged lines and private fields read
 * through PlayerTests.Get. Each test builds a Level, places the player or a decoy, advances
 * simulated time with Loop.Run or single frames with Loop.Step, then asserts on the outcome. The
 * constructor redirects console output into a per-test writer, so lines written through Debug.Log
 * can be searched. RunUntilLogged uses that same writer to advance until a message appears. Tests
 * also set static state such as PlayerPref.difficulty and Input axes directly.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so every test starts with an empty
    /// log.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public EnemyTests()
    {
        // Console.SetOut replaces the process-wide writer, so Debug.Log lines from the engine stub
        // land in this log.
        Console.SetOut(log);
    }

    private static Vector2 Velocity(Component c) => c.GetComponent<Rigidbody2D>().linearVelocity;

    private static void Place(Component c, float x, float y = 0.5f) => c.transform.position = new Vector3(x, y, 0);

    /// <summary>
    /// Copies the player's possumBaby prefab, read from its private field, at height 0.5 and
    /// removes its gravity so it does not fall away from where the enemy should find it.
    /// </summary>
    private static GameObject Decoy(Level level, float x)
    {
        GameObject baby = Object.Instantiate(PlayerTests.Get<GameObject>(level.player, "possumBaby"), new Vector3(x, 0.5f, 0), Quaternion.identity);
        baby.GetComponent<Rigidbody2D>().gravityScale = 0;
        return baby;
    }

    /// <summary>
    /// Steps at most 500 frames and stops as soon as the line is logged; if it never appears the
    /// method returns quietly and the caller's later asserts decide the test.
    /// </summary>
    private void RunUntilLogged(string line)
    {
        for (int i = 0; i < 500 && !log.ToString().Contains(line); i++)
        {
            Loop.Step();
        }
    }

    [Fact]
    public void CatPatrolsBetweenItsPosts()
    {
        Level level = new Level();
        Loop.Run(1f);
        // Walking right at speed 1 goes with an x scale of -0.9; walking left at 4.5 s flips it to
        // 0.9.
        Assert.Equal(1f, Velocity(level.cat).x, 3);
        Assert.Equal(-0.9f, level.cat.transform.localScale.x);

        Loop.Run(3.5f);
        Assert.Equal(-1f, Velocity(level.cat).x, 3);
        Assert.Equal(0.9f, level.cat.transform.localScale.x);
        Assert.InRange(level.cat.transform.position.x, 36, 37);
    }

    [Fact]
    public void CatSeesChasesAndLasersThePlayer()
    {
        Level level = new Level();
        PlayerPref.difficulty = 3;
        // At x 29 the player is seen within a tenth of a second, and at difficulty 3 the cat
        // chases left at speed 4.
        Place(level.player, 29);
        Loop.Run(0.1f);
        Assert.True(Object.FindObjectsOfType<CatVision>()[0].playerSeen);
        Assert.Equal(-4f, Velocity(level.cat).x, 3);

        // 2.1 s later the shot has landed: the hit is logged, the laser line is on, the cat's
        // audio plays, and possumHealth is down to 1.
        Loop.Run(2.1f);
        Assert.Contains("player hit ouch", log.ToString());
        Assert.True(PlayerTests.Get<LineRenderer>(level.cat, "laser").enabled);
        Assert.True(level.cat.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, level.player.possumHealth);
        Assert.InRange(level.cat.transform.position.x, 29, 31.5f);
    }

    [Fact]
    public void CatLosesAWalledOrDistantPlayer()
    {
        Level level = new Level();
        // A wall 0.5 wide and 3 tall at x 32 stands between the cat and the player at 29, so the
        // sight ray reports it as blocked and no chase starts.
        Level.Box(Level.Make("Wall", 32, 1.5f), 0.5f, 3);
        Place(level.player, 29);
        Loop.Run(2f);
        Assert.Contains("Blocked by: Wall", log.ToString());
        Assert.False(PlayerTests.Get<bool>(level.cat, "chasePlayer"));

        // A second Level in the same test; the player at 27.5 is far enough that the sight ray
        // hits nothing.
        level = new Level();
        Place(level.player, 27.5f);
        Loop.Run(0.1f);
        Assert.Contains("Raycast hit nothing", log.ToString());
        Assert.False(PlayerTests.Get<bool>(level.cat, "chasePlayer"));
    }

    [Fact]
    public void CatMissesAPlayerWhoMovedAndGivesUpTheChase()
    {
        Level level = new Level();
        Place(level.player, 29);
        RunUntilLogged("attack player");
        // Moving the player to x 0 once the shot has begun makes it land on nothing, so health
        // stays at 3 and playerSeen clears.
        Place(level.player, 0);
        Loop.Run(0.6f);
        Assert.Contains("at least you hit something", log.ToString());
        Assert.Equal(3, level.player.possumHealth);
        Assert.False(PlayerTests.Get<bool>(level.cat, "playerSeen"));

        Loop.Run(2f);
        Assert.False(PlayerTests.Get<bool>(level.cat, "chasePlayer"));
        // The absolute value is taken because the cat may resume its patrol speed of 1 in either
        // direction.
        Assert.Equal(1f, Math.Abs(Velocity(level.cat).x), 3);
    }

    [Fact]
    public void CatLasersAThrownBabyInsteadOfThePlayer()
    {
        Level level = new Level();
        level.player.HotelController(0);
        Place(level.player, 33);
        Input.SetAxis("Horizontal", 1);
        Loop.Step();
        Input.SetAxis("Horizontal", 0);
        Loop.Step();
        Level.Tap(KeyCode.Q);
        // The Q tap is expected to have spawned exactly the baby found here.
        GameObject baby = Object.FindObjectsOfType<PossumBaby>()[0].gameObject;
        Loop.Run(0.5f);
        Assert.Contains(baby, level.cat.distractions);

        Loop.Run(2.1f);
        Assert.Contains("attack distraction", log.ToString());
        // Compared with == rather than Assert.Null because a destroyed engine object compares
        // equal to null while the variable still holds a reference.
        Assert.True(baby == null);
        Assert.Empty(level.cat.distractions);
        Assert.Equal(3, level.player.possumHealth);
    }

    [Fact]
    public void CatWalksToAFarDecoyEvenDuringAShot()
    {
        Level level = new Level();
        Place(level.player, 29);
        RunUntilLogged("attack player");
        Place(level.player, 0);
        GameObject decoy = Decoy(level, 18);
        // The decoy is added while the shot at the player is under way; 1.5 s later the cat has
        // stopped 11 units right of it rather than walking onto it.
        level.cat.distractions.Add(decoy);
        Loop.Run(1.5f);
        Assert.InRange(level.cat.transform.position.x - 18, 10.9f, 11.1f);

        Loop.Run(1.5f);
        Assert.True(decoy == null);
    }

    private static CatBossBehavior Boss(float x)
    {
        // The boss walks at 1 and patrols between posts 2 units either side of x, with its own
        // laser, an eye child and a Pew prefab, all set by field name through Level.Add.
        GameObject boss = Level.Enemy("Boss", x, 0.5f, 1, 1, 5);
        return Level.Add<CatBossBehavior>(boss,
            "walkSpeed", 1f,
            "extraDistBoss", 1f,
            "posA", Level.Make("Boss A", x - 2, 0.5f).transform,
            "posB", Level.Make("Boss B", x + 2, 0.5f).transform,
            "laser", Level.Add<LineRenderer>(boss),
            "catEye", Level.Make("Boss Eye", x - 0.4f, 0.8f, parent: boss),
            "pew", Level.Prefab("Pew", "Untagged", "Default"));
    }

    [Fact]
    public void BossAreaStartsTheBossChaseWithTextAndMusic()
    {
        Level level = new Level();
        CatBossBehavior boss = Boss(20);
        GameObject areaObject = Level.Trigger("Boss Area", 0, 1, 2, 3);
        TextMeshProUGUI text = Level.Add<TextMeshProUGUI>(areaObject);
        AudioClip clip = new AudioClip { name = "Boss theme" };
        Level.Add<BossArea>(areaObject, "myBossCat", boss, "tutorial", text, "text", "Boss!", "displayTime", 1f, "clip", clip);
        // The test never moves the player before this run, so it expects the area at x 0 to be
        // entered from the start.
        Loop.Run(1f);
        Assert.Equal("Boss!", text.text);
        Assert.Equal(clip, level.music.clip);
        // -3 is three times the boss's walk speed of 1.
        Assert.Equal(-3f, Velocity(boss).x, 3);

        Loop.Run(2f);
        // The text clears after its 1 s display time, and no shot has been logged yet.
        Assert.Equal("", text.text);
        Assert.DoesNotContain("attack player", log.ToString());

        RunUntilLogged("player hit ouch");
        Assert.NotNull(GameObject.Find("Pew(Clone)"));
        Loop.Run(2f);
        Assert.InRange(boss.transform.position.x, 4, 6);

        // Leaving and re-entering the area with the music cleared leaves the clip null, so the
        // area sets the music only on the first entry.
        level.music.clip = null;
        Place(level.player, -5);
        Loop.Step();
        Place(level.player, 0);
        Loop.Step();
        Assert.Null(level.music.clip);
    }

    [Fact]
    public void BossStopsFartherFromDecoys()
    {
        Level level = new Level();
        CatBossBehavior boss = Boss(40);
        GameObject decoy = Decoy(level, 20);
        boss.distractions.Add(decoy);
        Loop.Run(4f);
        // The boss stops 12 units from the decoy, one more than the cat's 11 in
        // CatWalksToAFarDecoyEvenDuringAShot, and destroys it two seconds later.
        Assert.InRange(boss.transform.position.x - 20, 11.9f, 12.1f);
        Loop.Run(2f);
        Assert.True(decoy == null);
    }

    [Fact]
    public void RatPatrolsThenChasesAndBitesInItsNest()
    {
        Level level = new Level();
        Loop.Run(1f);
        // The rat patrols at 2 with a positive x scale while walking right, the opposite sign from
        // the cat.
        Assert.Equal(2f, Velocity(level.rat).x, 3);
        Assert.Equal(0.9f, level.rat.transform.localScale.x);
        Loop.Run(2.5f);
        Assert.Equal(-2f, Velocity(level.rat).x, 3);

        // At x 9 the player is in the nest: within a second the rat stops, sets isAttacking, plays
        // its sound and takes one health, and another 2.1 s takes a second one.
        Place(level.player, 9);
        Loop.Run(1f);
        Assert.True(level.rat.playerInNest);
        Assert.Equal(Vector2.zero, Velocity(level.rat));
        Assert.True(level.rat.GetComponent<Animator>().GetBool("isAttacking"));
        Assert.True(level.rat.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(2, level.player.possumHealth);
        Loop.Run(2.1f);
        Assert.Equal(1, level.player.possumHealth);
    }

    [Fact]
    public void RatChasesAtTwiceItsSpeedChangesMoodInTheNestAndLetsGo()
    {
        Level level = new Level();
        Place(level.player, 16.2f);
        Loop.Run(0.2f);
        // The chase speed of 4 is twice the patrol speed of 2.
        Assert.Equal(4f, Velocity(level.rat).x, 3);

        Loop.Run(10f);
        Assert.Matches("idle|walking", log.ToString());

        Place(level.player, 0);
        Loop.Step();
        Assert.False(level.rat.playerInNest);
    }

    [Fact]
    public void ThrownTrashKillsTheRatOnce()
    {
        Level level = new Level();
        // With walk speed 0 the rat stays at x 2.5 and height 0.3, where the thrown trash is
        // expected to hit it.
        level.rat.walkSpeed = 0;
        Place(level.rat, 2.5f, 0.3f);
        Loop.Step();
        level.player.Scavange(2);
        Level.Tap(KeyCode.Mouse0);
        Loop.Run(1f);
        // After the first throw the rat is still alive and no Projectile remains.
        Assert.True(PlayerTests.Get<EnemyHealth>(level.rat, "ratHealth").isAlive);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());

        Level.Tap(KeyCode.Mouse0);
        Loop.Run(1f);
        Assert.False(PlayerTests.Get<EnemyHealth>(level.rat, "ratHealth").isAlive);
        Assert.Equal(1, PlayerPref.myScore.enemiesKilled);
        // Damage to an already dead rat leaves the kill count at 1.
        level.rat.GetComponent<EnemyHealth>().TakeDamage(1);
        Assert.Equal(1, PlayerPref.myScore.enemiesKilled);
    }

    [Fact]
    public void DeadEnemiesStopMovingChasingAndAttacking()
    {
        Level level = new Level();
        Loop.Run(0.5f);
        // 2 damage to the rat and 3 to the cat kill both; afterwards neither moves nor attacks the
        // player at 29, and the kill count reaches 2.
        level.rat.GetComponent<EnemyHealth>().TakeDamage(2);
        level.cat.GetComponent<EnemyHealth>().TakeDamage(3);
        Place(level.player, 29);
        Loop.Run(3f);
        Assert.Equal(Vector2.zero, Velocity(level.rat));
        Assert.Equal(Vector2.zero, Velocity(level.cat));
        Assert.DoesNotContain("attack player", log.ToString());
        Assert.Equal(2, PlayerPref.myScore.enemiesKilled);
    }
}
