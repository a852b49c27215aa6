/*
 * Exercises the player controller through scripted input and simulated time, reading results back
 * from physics velocity, transform scale, animator flags, audio and particle state, UI text and
 * the saved score. Each test builds a fresh Level, sets axes or keys on Input, and advances the
 * frame loop with Loop.Step or Loop.Run before asserting. Private fields are reached by reflection
 * through Get. Because tests share one static scene and score, they must not run in parallel.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in's scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests
{
    /// <summary>
    /// Reads a private field, as a test sees what the inspector would show.
    /// </summary>
    public static T Get<T>(object target, string field)
    {
        // Looks up an instance field, public or not, on the object's runtime type only, so a
        // private field declared on a base class is not found; a wrong name leaves GetField
        // returning null and the call throws, and a wrong T fails at the cast.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>
    /// Velocity of the player's Rigidbody2D, the value each movement assertion checks.
    /// </summary>
    private static Vector2 Velocity(Level level) => level.player.GetComponent<Rigidbody2D>().linearVelocity;

    [Fact]
    public void RunMovesAtSpeedFacingTheWay()
    {
        Level level = new Level();
        Input.SetAxis("Horizontal", 1);
        // A tenth of a second of frames lets the run input reach the rigidbody before anything is
        // read.
        Loop.Run(0.1f);

        Assert.Equal(5f, Velocity(level).x);
        // Facing right shows as a positive x scale of 0.9; facing left flips it to -0.9, as
        // asserted later.
        Assert.Equal(0.9f, level.player.transform.localScale.x);
        Assert.True(level.possum.GetComponent<Animator>().GetBool("isWalking"));
        Assert.True(Get<AudioSource>(level.player, "runSound").isPlaying);
    }

    [Fact]
    public void RunSlowsWithShiftAddsThePlatformAndSoundsOnlyOnGround()
    {
        Level level = new Level();
        // Starting at height 3 keeps the player airborne, so the walk animation runs while the run
        // sound stays silent.
        level.player.transform.position = new Vector3(0, 3, 0);
        Input.SetAxis("Horizontal", 1);
        Loop.Run(0.1f);
        Assert.True(level.possum.GetComponent<Animator>().GetBool("isWalking"));
        Assert.False(Get<AudioSource>(level.player, "runSound").isPlaying);

        // A gravity-free body moving right at 3 serves as the platform the player stands on.
        Rigidbody2D platform = Level.Make("Platform", 20, 5).AddComponent<Rigidbody2D>();
        platform.gravityScale = 0;
        platform.linearVelocity = new Vector2(3, 0);
        level.player.isOnPlatform = true;
        level.player.platformRb = platform;
        Input.SetAxis("Horizontal", -1);
        Input.Press(KeyCode.LeftShift);
        Loop.Step();
        // Expects 1 to three decimals: the platform's 3 plus a shift-slowed leftward run of 2.
        Assert.Equal(1f, Velocity(level).x, 3);
        Assert.Equal(-0.9f, level.player.transform.localScale.x);

        // With the axis back at zero, the walk flag must clear after one step.
        Input.SetAxis("Horizontal", 0);
        Loop.Step();
        Assert.False(level.possum.GetComponent<Animator>().GetBool("isWalking"));
    }

    [Fact]
    public void JumpLeavesTheGroundAndLandsAgain()
    {
        Level level = new Level();
        // Settling first ensures the player counts as grounded before Space is pressed.
        Loop.Run(0.1f);
        Input.Press(KeyCode.Space);
        Loop.Step();
        Input.Release(KeyCode.Space);
        Assert.Equal(10f, Velocity(level).y);
        Assert.True(Get<AudioSource>(level.player, "jumpSound").isPlaying);
        // The jump flag is expected on the raccoon's animator even though the possum is the active
        // character.
        Assert.True(level.raccoon.GetComponent<Animator>().GetBool("isJumping"));

        // After 0.7 s the jump has turned into a fall; one more second is enough to land back at a
        // height of 0.5.
        Loop.Run(0.7f);
        Assert.True(level.possum.GetComponent<Animator>().GetBool("isFalling"));
        Loop.Run(1f);
        Assert.Equal(0.5f, level.player.transform.position.y, 1);
        Assert.False(level.possum.GetComponent<Animator>().GetBool("isFalling"));
    }

    [Fact]
    public void JumpNeedsGroundFromAboveAndFallingPullsHarder()
    {
        Level level = new Level();
        // A wall tagged Grounded, with the player placed beside it rather than on top, shows that
        // side contact does not allow a jump.
        Level.Box(Level.Make("Wall", 1, 3, "Grounded"), 1, 6);
        level.player.transform.position = new Vector3(0.1f, 4, 0);
        Input.Press(KeyCode.Space);
        Loop.Run(0.2f);
        // Never jumped off the wall, and fell at 2.5 g: plain gravity gives -1.96 here.
        Assert.True(Velocity(level).y < -4f);

        // Spike ground still counts as ground: one step after Space the upward velocity is 10.
        Level.Box(Level.Make("Spike Bed", -5, 0.25f, "Spikes"), 2, 0.5f);
        level.player.transform.position = new Vector3(-5, 1, 0);
        Input.Release(KeyCode.Space);
        Loop.Run(0.1f);
        Input.Press(KeyCode.Space);
        Loop.Step();
        Assert.Equal(10f, Velocity(level).y);

        // Walking off a ledge leaves the ground too.
        Level.Box(Level.Make("Ledge", -30, -0.5f, "Grounded"), 4, 1);
        level.player.transform.position = new Vector3(-31.5f, 0.5f, 0);
        // Velocity is zeroed so the earlier fall does not carry over into the ledge check.
        level.player.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Input.Release(KeyCode.Space);
        Loop.Run(0.1f);
        Input.SetAxis("Horizontal", -1);
        // At speed 5 for 0.3 s the player moves about 1.5 units left of -31.5, so the jump below
        // should be refused and y stays negative.
        Loop.Run(0.3f);
        Input.Press(KeyCode.Space);
        Loop.Step();
        Assert.True(Velocity(level).y < 0);
    }

    [Fact]
    public void SwapShowsTheOtherCharacterWhoseHealthTakesHits()
    {
        Level level = new Level();
        Loop.Step();
        // Tab switches to the raccoon: the possum object hides and the raccoon object shows.
        Level.Tap(KeyCode.Tab);
        Assert.False(level.player.isPossum);
        Assert.True(level.raccoon.activeSelf);
        Assert.False(level.possum.activeSelf);

        // Damage goes only to the active character, here taking the raccoon from 3 to 2.
        level.player.TakeDamage(1, false);
        Assert.Equal(2, level.player.raccoonHealth);
        Assert.Equal(3, level.player.possumHealth);
    }

    [Fact]
    public void SwapIsRefusedWhileTheOtherHasNoHealth()
    {
        Level level = new Level();
        // With the raccoon at zero health, Tab leaves the possum active and visible.
        level.player.raccoonHealth = 0;
        Loop.Step();
        Level.Tap(KeyCode.Tab);
        Assert.True(level.player.isPossum);
        Assert.True(level.possum.activeSelf);
    }

    [Fact]
    public void WalkingOverTrashPicksItUp()
    {
        Level level = new Level();
        Input.SetAxis("Horizontal", 1);
        // Running right for 0.4 s reaches one of three trash objects, leaving two tagged Trash.
        Loop.Run(0.4f);

        Assert.Equal("1", level.ui.trashScoreText.text);
        Assert.Equal(1, PlayerPref.myScore.trashScore);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Trash").Length);
        // Instantiated copies carry the "(Clone)" suffix; the poof effect is gone again a second
        // later.
        Assert.NotNull(GameObject.Find("Trash Poof(Clone)"));
        Input.SetAxis("Horizontal", 0);
        Loop.Run(1f);
        Assert.Null(GameObject.Find("Trash Poof(Clone)"));

        // Scavange adds to both the UI text and the saved score, 1 plus 2 giving 3.
        level.player.Scavange(2);
        Assert.Equal("3", level.ui.trashScoreText.text);
        Assert.Equal(3, PlayerPref.myScore.trashScore);
    }

    [Fact]
    public void ThrowSendsTrashForwardFromTheSpawnPoint()
    {
        Level level = new Level();
        Loop.Step();
        level.player.Scavange(1);
        // A throw spends one trash and launches at (4, 2) from the spawn point.
        Level.Tap(KeyCode.Mouse0);

        Projectile thrown = Object.FindObjectsOfType<Projectile>()[0];
        Assert.Equal(new Vector2(4, 2), thrown.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Equal(level.player.projectileSpawn.transform.position, thrown.transform.position);
        Assert.Equal("0", level.ui.trashScoreText.text);
        Assert.Equal(0, PlayerPref.myScore.trashScore);
        Loop.Run(10f);
        // Compared with == rather than Assert.Null so that a destroyed object counts as gone even
        // though the reference is still held.
        Assert.True(thrown == null);
    }

    [Fact]
    public void ThrowNeedsTrashAndFollowsTheFacing()
    {
        Level level = new Level();
        Loop.Step();
        // With no trash, a click spawns no projectile.
        Level.Tap(KeyCode.Mouse0);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());

        level.player.Scavange(1);
        Input.SetAxis("Horizontal", -1);
        // One step of leftward input turns the player, so the next throw goes out at (-4, 2).
        Loop.Step();
        Input.SetAxis("Horizontal", 0);
        Level.Tap(KeyCode.Mouse0);
        Assert.Equal(new Vector2(-4, 2), Object.FindObjectsOfType<Projectile>()[0].GetComponent<Rigidbody2D>().linearVelocity);
    }

    private static void EatPizza(Level level)
    {
        // Places a pizza trigger at the player's x, so the next step collects it.
        Level.Trigger("Pizza", level.player.transform.position.x, 0.5f, 0.5f, 0.5f, "Pizza");
        Loop.Step();
    }

    [Fact]
    public void PizzaHealsTheActiveCharacter()
    {
        Level level = new Level();
        EatPizza(level);

        // Eating the pizza raises the possum from 3 to 4 and updates the possum pizza image to
        // match.
        Assert.Equal(4, level.player.possumHealth);
        Assert.Equal("Possum pizza 4", Get<Image>(level.player, "possumPizzaImage").sprite.name);
        Assert.Equal(1, PlayerPref.myScore.pizzaFound);
        Assert.Null(GameObject.Find("Pizza"));
    }

    [Fact]
    public void PizzaHealsTheOtherOrTurnsIntoTrash()
    {
        Level level = new Level();
        level.player.possumHealth = 4;
        // With the possum at 4 the pizza heals the raccoon instead; once both are at 4, the next
        // pizza adds 3 trash.
        EatPizza(level);
        Assert.Equal(4, level.player.raccoonHealth);
        Assert.Equal("Raccoon pizza 4", Get<Image>(level.player, "raccoonPizzaImage").sprite.name);

        EatPizza(level);
        Assert.Equal("3", level.ui.trashScoreText.text);

        Level.Tap(KeyCode.Tab);
        // After switching to the raccoon at 4, a possum at 0 is not revived, so this pizza also
        // turns into 3 trash, 3 plus 3 giving 6, and all three pizzas are counted.
        level.player.possumHealth = 0;
        EatPizza(level);
        Assert.Equal(0, level.player.possumHealth);
        Assert.Equal("6", level.ui.trashScoreText.text);
        Assert.Equal(3, PlayerPref.myScore.pizzaFound);
    }

    [Fact]
    public void StrawberryPowersFreeThrowsThenABurst()
    {
        Level level = new Level();
        level.rat.gameObject.SetActive(false);
        Loop.Step();
        Level.Tap(KeyCode.Tab);
        // Two strawberries, collected by the raccoon after the Tab swap.
        Level.Trigger("Strawberry", 0, 0.5f, 0.5f, 0.5f, "Strawberry");
        Level.Trigger("Strawberry", 0, 0.5f, 0.5f, 0.5f, "Strawberry");
        Loop.Step();
        Assert.Equal(2, PlayerPref.myScore.strawberriesColl);

        Level.Tap(KeyCode.Q);
        // The second Q press still leaves only one strawberry eaten.
        Level.Tap(KeyCode.Q);
        Assert.Equal(1, PlayerPref.myScore.strawberriesAte);
        Assert.True(level.player.ultParticles.isPlaying);
        // During the powered state a throw spawns a projectile without any trash to spend.
        Level.Tap(KeyCode.Mouse0);
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        Assert.Equal("0", level.ui.trashScoreText.text);

        // After 5 s the powered particles stop and the end particles play; two seconds later 11
        // projectiles exist in total.
        Loop.Run(5f);
        Assert.False(level.player.ultParticles.isPlaying);
        Assert.True(level.player.ultEndParticles.isPlaying);
        Loop.Run(2f);
        Assert.Equal(11, Object.FindObjectsOfType<Projectile>().Length);
    }

    [Fact]
    public void StrawberryIsLeftByThePossumAndTheBurstNeedsTheRaccoon()
    {
        Level level = new Level();
        // The possum leaves the strawberry in place and nothing is counted.
        Level.Trigger("Strawberry", 0, 0.5f, 0.5f, 0.5f, "Strawberry");
        Loop.Step();
        Assert.Equal(0, PlayerPref.myScore.strawberriesColl);
        Assert.NotNull(GameObject.Find("Strawberry"));

        level.player.transform.position = new Vector3(-5, 0.5f, 0);
        Loop.Step();
        Level.Tap(KeyCode.Tab);
        level.player.transform.position = new Vector3(0, 0.5f, 0);
        Loop.Step();
        // Q while the raccoon has no strawberry, followed by swapping back to the possum, produces
        // no burst within 7 s.
        Level.Tap(KeyCode.Q);
        Level.Tap(KeyCode.Tab);
        Loop.Run(7f);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void HotelGivesTwoBabiesToThrow()
    {
        Level level = new Level();
        Loop.Step();
        // The hotel hides the possum and holds it still: after 0.5 s of right input the x velocity
        // is still 0.
        level.player.HotelController(1);
        Assert.False(level.possum.activeSelf);
        Input.SetAxis("Horizontal", 1);
        Loop.Run(0.5f);
        Assert.Equal(0f, Velocity(level).x);

        // By 1.1 s the possum is back with two baby icons shown and the visit recorded.
        Loop.Run(0.6f);
        Input.SetAxis("Horizontal", 0);
        Assert.True(level.possum.activeSelf);
        Assert.True(level.babyIcons[0].activeSelf && level.babyIcons[1].activeSelf);
        Assert.True(PlayerPref.myScore.visitedHotel);

        Level.Tap(KeyCode.Q);
        // Each Q throws one baby at (2, 0.8) and hides one icon; the third press finds none left,
        // so two babies remain in total.
        Assert.Equal(new Vector2(2, 0.8f), Object.FindObjectsOfType<PossumBaby>()[0].GetComponent<Rigidbody2D>().linearVelocity);
        Assert.False(level.babyIcons[1].activeSelf);
        Assert.Equal(1, PlayerPref.myScore.babies);

        Level.Tap(KeyCode.Q);
        Level.Tap(KeyCode.Q);
        Assert.Equal(2, Object.FindObjectsOfType<PossumBaby>().Length);
        Assert.Equal(0, PlayerPref.myScore.babies);
    }

    [Fact]
    public void DamageBleedsThenGivesTwoSecondsOfGrace()
    {
        Level level = new Level();
        Loop.Step();
        // The first hit drops the possum from 3 to 2, with blood particles and their sound.
        level.player.TakeDamage(1, true);
        Assert.Equal(2, level.player.possumHealth);
        Assert.Equal("Possum pizza 2", Get<Image>(level.player, "possumPizzaImage").sprite.name);
        Assert.True(level.player.bloodParticles.isPlaying);
        Assert.True(level.player.bloodParticles.GetComponent<AudioSource>().isPlaying);

        // A second hit right away is ignored; after 2.02 s the next one lands, leaving 1.
        level.player.TakeDamage(1, true);
        Assert.Equal(2, level.player.possumHealth);
        Loop.Run(2.02f);
        level.player.TakeDamage(1, false);
        Assert.Equal(1, level.player.possumHealth);
    }

    [Fact]
    public void DeathHandsOverThenBothDeadLoadsSceneTwo()
    {
        Level level = new Level();
        Loop.Step();
        // Five damage takes the possum to 0, starts the dying animation and records the possum as
        // dead.
        level.player.TakeDamage(5, false);
        Assert.Equal(0, level.player.possumHealth);
        Assert.True(level.possum.GetComponent<Animator>().GetBool("isDying"));
        Assert.False(PlayerPref.myScore.possumAlive);
        Input.SetAxis("Horizontal", 1);
        Loop.Run(1f);
        // Movement stays locked while dying.
        Assert.Equal(0f, Velocity(level).x);

        // At 2.1 s control passes to the raccoon, the possum body is unparented but still shown,
        // and running works again at 5.
        Loop.Run(1.1f);
        Assert.False(level.player.isPossum);
        Assert.Null(level.possum.transform.parent);
        Assert.True(level.possum.activeSelf && level.raccoon.activeSelf);
        Assert.Equal(5f, Velocity(level).x);

        Input.SetAxis("Horizontal", 0);
        Loop.Run(2f);
        level.player.TakeDamage(5, false);
        Assert.False(PlayerPref.myScore.raccoonAlive);
        Loop.Run(3f);
        // Scene -1 means nothing has loaded yet 3 s after the raccoon dies; scene 2 loads by 4.1
        // s.
        Assert.Equal(-1, SceneManager.loadedScene);
        Loop.Run(1.1f);
        Assert.Equal(2, SceneManager.loadedScene);
    }

    [Fact]
    public void DeathOnAPlatformLeavesTheBodyRidingIt()
    {
        Level level = new Level();
        Rigidbody2D platform = Level.Make("Platform", 0, -3).AddComponent<Rigidbody2D>();
        platform.gravityScale = 0;
        level.player.isOnPlatform = true;
        level.player.platformRb = platform;
        Loop.Step();
        level.player.TakeDamage(5, false);
        Loop.Run(2.1f);
        // When death happens on a platform, the possum body ends up parented to the platform's
        // transform.
        Assert.Equal(platform.transform, level.possum.transform.parent);
    }
}
