/*
 * Checks the level's hazards, triggers, cheat keys, trash spawners, fader, menu buttons,
 * difficulty slider, timer and tutorial hints. Each test builds a Level, adds components with
 * their fields set by name, puts the player inside a trigger, and runs the loop. Several tests
 * read the fader's blackscreen alpha through Black and time their asserts just before or after a
 * fade turns fully black or a move lands. Water and Drop build a trigger, move the player into it
 * and step once, so the entry has already happened when they return. Later asserts within a test
 * build on earlier state, such as a hint that has already fired.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
    /// <summary>
    /// Alpha of the fader's blackscreen image, where 0 is clear and 1 is fully black.
    /// </summary>
    private static float Black(Level level) => level.fader.GetComponent<FadeInOut>().blackscreen.color.a;

    private static void Place(Level level, float x) => level.player.transform.position = new Vector3(x, 0.5f, 0);

    private static GameObject Water(Level level, int health)
    {
        GameObject water = Level.Trigger("Water", -5, 0.2f, 2, 1);
        Level.Add<Drowning>(water,
            "destination", Level.Make("Shore", -10, 0.5f).transform,
            "fader", level.fader,
            "splash", Level.Prefab("Splash", "Untagged", "Default"));
        // Health is set before the player enters, so each test chooses how much damage is taken
        // and whether a character dies.
        level.player.possumHealth = health;
        Place(level, -5);
        Loop.Step();
        return water;
    }

    [Fact]
    public void DrowningSplashesHurtsAndMovesThePlayerWhileBlack()
    {
        Level level = new Level();
        // With difficulty 2 and 3 health, one step in the water leaves 1 health and a splash at
        // the water's position, with no blood particles.
        PlayerPref.difficulty = 2;
        Water(level, 3);
        Assert.Equal(new Vector3(-5, 0.2f, 0), GameObject.Find("Splash(Clone)").transform.position);
        Assert.Equal(1, level.player.possumHealth);
        Assert.False(level.player.bloodParticles.isPlaying);

        // After 1 s the splash is gone and the screen is fully black, but the player has not
        // moved; by 2.02 s the player is at the shore at -10 and the screen is still over 0.9
        // black.
        Loop.Run(1f);
        Assert.Null(GameObject.Find("Splash(Clone)"));
        Assert.Equal(1f, Black(level), 3);
        Assert.Equal(-5f, level.player.transform.position.x);
        Loop.Run(1.02f);
        Assert.Equal(-10f, level.player.transform.position.x);
        Assert.True(Black(level) > 0.9f);
    }

    [Fact]
    public void DrowningLeavesTheLastDeadCharacterInTheWater()
    {
        Level level = new Level();
        // With the raccoon already at 0 and the possum at 1, the drowning kills the last
        // character, and the player stays in the water instead of moving to the shore.
        level.player.raccoonHealth = 0;
        Water(level, 1);
        Loop.Run(2.1f);
        Assert.Equal(-5f, level.player.transform.position.x);
    }

    [Fact]
    public void SpikesHurtOnceOnEntry()
    {
        Level level = new Level();
        Level.Add<Spikes>(Level.Trigger("Spikes", -5, 0.5f, 1, 1, "Spikes"));
        Place(level, -5);
        Loop.Step();
        Assert.Equal(2, level.player.possumHealth);
        Assert.True(level.player.bloodParticles.isPlaying);

        // Three more seconds inside the spikes take no further health, so damage happens only on
        // entry.
        Loop.Run(3f);
        Assert.Equal(2, level.player.possumHealth);
    }

    private static void Drop(Level level, float x, AudioClip clip)
    {
        // Clip may be null, which the second call in BigDropFadesAndSwitchesMusicHalfway uses.
        Level.Add<BigDrop>(Level.Trigger("Big Drop", x, 0.5f, 1, 1), "fader", level.fader, "clip", clip);
        Place(level, x);
        Loop.Step();
    }

    [Fact]
    public void BigDropFadesAndSwitchesMusicHalfway()
    {
        Level level = new Level();
        AudioClip theme = new AudioClip { name = "Theme" };
        level.music.clip = theme;
        AudioClip drop = new AudioClip { name = "Drop" };
        Drop(level, -5, drop);
        // At 0.4 s the fade has begun but the old theme still plays; by 0.5 s the drop clip has
        // replaced it and is playing.
        Loop.Run(0.4f);
        Assert.True(Black(level) > 0);
        Assert.Equal(theme, level.music.clip);
        Loop.Run(0.1f);
        Assert.Equal(drop, level.music.clip);
        Assert.True(level.music.isPlaying);

        // A drop without a clip leaves the previous drop clip playing.
        Drop(level, -8, null);
        Loop.Run(1f);
        Assert.Equal(drop, level.music.clip);
    }

    [Fact]
    public void PortalPlaysOutAndGoes()
    {
        Level level = new Level();
        GameObject portal = Level.Trigger("Portal", -5, 0.5f, 1, 1);
        Animator animator = Level.Add<Animator>(portal);
        ParticleSystem particles = Level.Add<ParticleSystem>(portal);
        Level.Add<PortalScript>(portal, "myparticles", particles);
        Place(level, -5);
        Loop.Step();
        // Entry sets the triggered animator bool and stops particle looping; the portal object is
        // gone half a second later.
        Assert.True(animator.GetBool("triggered"));
        Assert.False(particles.loop);
        Assert.NotNull(GameObject.Find("Portal"));
        Loop.Run(0.5f);
        Assert.Null(GameObject.Find("Portal"));
    }

    [Fact]
    public void CheatKeysTeleportDuringTheFadeOneAtATime()
    {
        Level level = new Level();
        GameObject first = Level.Make("Point 1", -8, 0.5f);
        GameObject second = Level.Make("Point 2", -3, 0.5f);
        // F1 leads to the first point and F2 to the second; the null entries give the remaining
        // keys no destination.
        Level.Add<Cheats>(Level.Make("Cheats", 0, 0),
            "Player", level.player.gameObject,
            "pointsOfInterest", new[] { first, second, null, null, null },
            "fader", level.fader);
        Loop.Step();
        Level.Tap(KeyCode.F1);
        // The move lands between 0.4 s and 0.5 s into the fade, while the screen is dark.
        Loop.Run(0.4f);
        Assert.Equal(0f, level.player.transform.position.x);
        Loop.Run(0.1f);
        Assert.Equal(-8f, level.player.transform.position.x);

        // This F2 comes during the F1 fade and changes nothing, F3's entry is null, and only the
        // later F2 moves the player to -3.
        Level.Tap(KeyCode.F2);
        Loop.Run(0.6f);
        Assert.Equal(-8f, level.player.transform.position.x);
        Level.Tap(KeyCode.F3);
        Loop.Run(0.6f);
        Assert.Equal(-8f, level.player.transform.position.x);
        Level.Tap(KeyCode.F2);
        Loop.Run(0.5f);
        Assert.Equal(-3f, level.player.transform.position.x);
    }

    /// <summary>
    /// Sorted x positions of every active object tagged Trash, so the comparison does not depend on
    /// the order the objects are found.
    /// </summary>
    private static float[] TrashSpots() => GameObject.FindGameObjectsWithTag("Trash").Select(t => t.transform.position.x).OrderBy(x => x).ToArray();

    [Fact]
    public void TrashSpawnsOnceOnEachLocation()
    {
        new Level();
        Loop.Step();
        // The level's spawner puts one item on each of its three locations, at x 2, 3 and 4.
        Assert.Equal(new[] { 2f, 3f, 4f }, TrashSpots());
    }

    [Fact]
    public void TrashSpawnerStopsAtItsAmountOrWithoutPoints()
    {
        new Level();
        Loop.Step();
        GameObject[] items = PlayerTests.Get<GameObject[]>(Object.FindObjectsOfType<TrashSpawner>()[0], "trashItems");
        // A second spawner limited to SpawnAmount 2 reuses the same items on the existing
        // locations, giving 5 pieces over 3 distinct x values.
        Level.Add<TrashSpawner>(Level.Make("Small Spawner", 0, 0), "trashItems", items, "SpawnAmount", 2);
        Loop.Step();
        Assert.Equal(5, TrashSpots().Length);
        Assert.Equal(3, TrashSpots().Distinct().Count());

        // Deactivated objects are not found by tag, so the third spawner has no points and adds
        // nothing.
        foreach (GameObject point in GameObject.FindGameObjectsWithTag("TrashLocation"))
        {
            point.SetActive(false);
        }
        Level.Add<TrashSpawner>(Level.Make("Empty Spawner", 0, 0), "trashItems", items);
        Loop.Step();
        Assert.Equal(5, TrashSpots().Length);
    }

    [Fact]
    public void FaderIsBlackForTheDelayThenClear()
    {
        Level level = new Level();
        // The alpha is about half at 0.5 s, fully black at 1 s, still black at 1.96 s and clear by
        // 3.06 s.
        level.fader.FadeInAndOutDelayed(2, 1);
        Loop.Run(0.5f);
        Assert.InRange(Black(level), 0.4f, 0.6f);
        Loop.Run(0.5f);
        Assert.Equal(1f, Black(level), 3);
        Loop.Run(0.96f);
        Assert.Equal(1f, Black(level));
        Loop.Run(1.1f);
        Assert.Equal(0f, Black(level));
    }

    [Fact]
    public void FadeInLoadsTheSceneKeepingOnlyPlayerPref()
    {
        Level level = new Level();
        Level.Add<PlayerPref>(Level.Make("Second PlayerPref", 0, 0));
        // Just before 1 s no scene is loaded yet (-1), though the extra PlayerPref is already
        // gone; just after, scene 3 is loaded, the fader is destroyed and the first PlayerPref
        // remains.
        level.fader.FadeIn(1, 3);
        Loop.Run(0.96f);
        Assert.Equal(-1, SceneManager.loadedScene);
        Assert.Null(GameObject.Find("Second PlayerPref"));
        Loop.Run(0.06f);
        Assert.Equal(3, SceneManager.loadedScene);
        Assert.True(level.fader == null);
        Assert.NotNull(GameObject.Find("PlayerPref"));
    }

    [Fact]
    public void MenuLoadsALevelOrQuits()
    {
        Level level = new Level();
        Button button = Level.Add<Button>(Level.Make("Menu", 0, 0), "fader", level.fader);
        button.LoadLevel(1);
        // Scene 1 is loaded within 2.04 s.
        Loop.Run(2.04f);
        Assert.Equal(1, SceneManager.loadedScene);

        // This class does not capture console output, so the test installs its own writer before
        // ExitGame.
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        button.ExitGame();
        Assert.Contains("AAAAAAAAAAAHHHHHHHHH", log.ToString());
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void DifficultySliderShowsAndSetsTheDifficulty()
    {
        new Level();
        PlayerPref.difficulty = 2;
        GameObject menu = Level.Make("Difficulty", 0, 0);
        Slider slider = Level.Add<Slider>(menu);
        SetPlayerPrefs prefs = Level.Add<SetPlayerPrefs>(menu);
        Loop.Step();
        Assert.Equal(2f, slider.value);
        // A slider value of 2.6 is expected to set difficulty 3.
        slider.value = 2.6f;
        prefs.ChangeDifficulty();
        Assert.Equal(3, PlayerPref.difficulty);
    }

    [Fact]
    public void TimerShowsAndScoresThePlayTime()
    {
        Level level = new Level();
        Loop.Run(61.3f);
        // Summed frame times land on either side of a centisecond.
        Assert.Matches("^01:01:(29|30)$", level.timer.timerText.text);
        // The time is stored as the score's timePassed within two decimal places of 61.3.
        Assert.Equal(61.3f, PlayerPref.myScore.timePassed, 2);
    }

    [Fact]
    public void TutorialShowsItsTextOnceForItsTime()
    {
        Level level = new Level();
        GameObject hint = Level.Trigger("Hint", -5, 0.5f, 1, 1);
        GameObject sign = Level.Make("Sign", -5, 2);
        TextMeshProUGUI text = Level.Add<TextMeshProUGUI>(hint);
        // On entry the hint shows Jump! and destroys the sign at once, then clears the text after
        // 1 s; leaving and re-entering shows nothing again.
        Level.Add<UITutorials>(hint, "tutorial", text, "text", "Jump!", "displayTime", 1f, "deleteMe", sign);
        Place(level, -5);
        Loop.Step();
        Assert.Equal("Jump!", text.text);
        Assert.True(sign == null);
        Loop.Run(1f);
        Assert.Equal("", text.text);

        Place(level, 0);
        Loop.Step();
        Place(level, -5);
        Loop.Step();
        Assert.Equal("", text.text);

        // A hint that deletes its own trigger still clears its text.
        GameObject selfDeleting = Level.Trigger("Hint 2", -10, 0.5f, 1, 1);
        // deleteMe is the trigger that carries this UITutorials component, so the component is
        // destroyed along with its own object.
        Level.Add<UITutorials>(selfDeleting, "tutorial", text, "text", "Run!", "displayTime", 1f, "deleteMe", selfDeleting);
        Place(level, -10);
        Loop.Step();
        Assert.Equal("Run!", text.text);
        Loop.Run(1f);
        Assert.Equal("", text.text);
    }
}
