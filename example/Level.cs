/*
 * Assembles a whole playable scene in code. Each object is made with Make, given a box with Box or
 * Trigger, and given scripts with Add, which fills their serialized fields by name through
 * Loop.Set. Objects that are only cloned later are built the same way and then passed through
 * Prefab, which takes them out of the live scene. The constructor resets the loop first, so one
 * Level is the entire scene and building another discards the earlier objects; the public fields
 * keep handles on the pieces a caller reads after running the loop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of a scene: builds one level from the game's classes on the engine stand-in and
/// fills their serialized fields as the scene would. Ground is y = 0; x grows to the right.
/// </summary>
public class Level
{
    public PlayerController player;
    public GameObject possum;
    public GameObject raccoon;
    public GameObject[] babyIcons;
    public UIInteraction ui;
    public GameTimer timer;
    public FadeToBlack fader;
    public AudioSource music;
    public RatBehavior rat;
    public CatBehavior cat;

    public Level()
    {
        // Resetting first empties the shared static scene, time and input, so a new Level never
        // runs next to objects left over from an earlier one.
        Loop.Reset();
        // The static score and difficulty are set before the PlayerPref component is added,
        // because AddComponent wakes a behaviour at once on an active object, so its Awake already
        // sees these values.
        PlayerPref.myScore = null;
        PlayerPref.difficulty = 1;

        Add<PlayerPref>(Make("PlayerPref", 0, 0));
        GameObject musicObject = Make("Music", 0, 0);
        music = Add<AudioSource>(musicObject);
        Add<MusicManager>(musicObject);
        GameObject faderObject = Make("Fader", 0, 0);
        // The Image is built as an argument, so it exists, black with alpha 0, before FadeInOut is
        // added and then stored in its blackscreen field; FadeToBlack reads that field later and
        // raises the alpha.
        Add<FadeInOut>(faderObject, "blackscreen", Add<Image>(faderObject, "color", new Color(0, 0, 0, 0)));
        fader = Add<FadeToBlack>(faderObject);
        GameObject uiObject = Make("UI", 0, 0);
        ui = Add<UIInteraction>(uiObject, "trashScoreText", Add<TextMeshProUGUI>(uiObject));
        // The box is centred at x = 30 with width 100 and at y = -0.5 with height 1, so it spans x
        // from -20 to 80 with its top at y = 0. With no Rigidbody2D it is a static wall that
        // bodies are pushed out of.
        Box(Make("Ground", 30, -0.5f, "Grounded"), 100, 1);

        // The centre at y = 0.5 and the 1-high box put the player's feet exactly on the ground's
        // top.
        GameObject body = Make("Player", 0, 0.5f, "Player", "Player");
        Add<Rigidbody2D>(body);
        Box(body, 0.8f, 1);
        // Both animal views are children of the body at its own position, so they move with it.
        possum = Make("Possum", 0, 0.5f, parent: body);
        raccoon = Make("Raccoon", 0, 0.5f, parent: body);
        babyIcons = new[] { Hidden("Baby Icon 1"), Hidden("Baby Icon 2") };
        GameObject blood = Make("Blood", 0, 0.5f, parent: body);
        Add<AudioSource>(blood);
        // A prefab is built like a scene object and then taken out of the scene, so the components
        // added to it afterwards do not wake or update; only a copy made by Instantiate does.
        GameObject trash = Prefab("Trash Projectile", "Untagged", "Ignore Raycast");
        Add<Rigidbody2D>(trash);
        Box(trash, 0.3f, 0.3f);
        Add<Projectile>(trash);
        GameObject baby = Prefab("Possum Baby", "Untagged", "Ignore Raycast");
        Add<Rigidbody2D>(baby);
        Box(baby, 0.4f, 0.4f, true);
        Add<PossumBaby>(baby);
        // Every reference the controller needs is created inline in this call, so these fields are
        // the only handles on most of those objects; runSound and jumpSound are two separate
        // AudioSources on the same body.
        player = Add<PlayerController>(body,
            "speed", 5f,
            "spritePossum", Add<SpriteRenderer>(possum),
            "spriteRaccoon", Add<SpriteRenderer>(raccoon),
            "animatorPossum", Add<Animator>(possum),
            "animatorRaccoon", Add<Animator>(raccoon),
            "runSound", Add<AudioSource>(body),
            "jumpSound", Add<AudioSource>(body),
            "possumPizzaSprites", Sprites("Possum pizza"),
            "raccoonPizzaSprites", Sprites("Raccoon pizza"),
            "possumPizzaImage", Add<Image>(Make("Possum Pizza", 0, 0)),
            "raccoonPizzaImage", Add<Image>(Make("Raccoon Pizza", 0, 0)),
            "possumBabies", babyIcons,
            "bloodParticles", Add<ParticleSystem>(blood),
            "ultParticles", Add<ParticleSystem>(Make("Ult", 0, 0.5f, parent: body)),
            "ultEndParticles", Add<ParticleSystem>(Make("Ult End", 0, 0.5f, parent: body)),
            "projectile", trash,
            "possumBaby", baby,
            "projectileSpawn", Make("Projectile Spawn", 0.6f, 0.8f, parent: body),
            "trashPoof", Prefab("Trash Poof", "Untagged", "Default"),
            "uiInteraction", ui,
            "fader", fader);

        GameObject trashItem = Prefab("Trash", "Trash", "Ignore Raycast");
        Box(trashItem, 0.5f, 0.5f, true);
        // Three spawn points at x = 2, 3 and 4, each tagged TrashLocation, sit just above the
        // ground in the player's path.
        for (int x = 2; x <= 4; x++)
        {
            Make("Trash Location", x, 0.3f, "TrashLocation");
        }
        Add<TrashSpawner>(Make("Trash Spawner", 0, 0), "trashItems", new[] { trashItem });
        GameObject timerObject = Make("Timer", 0, 0);
        timer = Add<GameTimer>(timerObject, "timerText", Add<TextMeshProUGUI>(timerObject));

        // The 0.6-high box centred at y = 0.3 rests on the ground, and the rat starts with health
        // 2 midway between its patrol points at x = 9 and x = 15.
        GameObject ratObject = Enemy("Rat", 12, 0.3f, 0.8f, 0.6f, 2);
        rat = Add<RatBehavior>(ratObject, "walkSpeed", 2f, "posA", Make("Rat A", 9, 0.3f).transform, "posB", Make("Rat B", 15, 0.3f).transform);
        // An 8-by-3 trigger around (12, 1) covers x from 8 to 16, which takes in the rat's whole
        // patrol.
        Add<RatNest>(Trigger("Rat Nest", 12, 1, 8, 3), "myRat", rat);

        GameObject catObject = Enemy("Cat", 35, 0.5f, 1, 1, 3);
        LineRenderer laser = Add<LineRenderer>(catObject);
        laser.enabled = false;
        cat = Add<CatBehavior>(catObject,
            "walkSpeed", 1f,
            "posA", Make("Cat A", 32, 0.5f).transform,
            "posB", Make("Cat B", 38, 0.5f).transform,
            "laser", laser,
            "catEye", Make("Cat Eye", 34.6f, 0.8f, parent: catObject));
        // A box 16 wide around x = 35 reaches from x = 27 to 43. Parenting it to the cat keeps its
        // world position and then moves it with the cat. Because Collider2D.body searches up the
        // parent chain, the vision box and the cat share one body, and a shared body never
        // produces a contact between them.
        GameObject vision = Trigger("Cat Vision", 35, 0.5f, 16, 4);
        vision.transform.SetParent(catObject.transform);
        Add<CatVision>(vision, "catBehavior", cat);
    }

    /// <summary>
    /// Presses a key for one step, then lets it go.
    /// </summary>
    public static void Tap(KeyCode key)
    {
        Input.Press(key);
        Loop.Step();
        Input.Release(key);
    }

    public static GameObject Make(string name, float x, float y, string tag = "Untagged", string layer = "Default", GameObject parent = null)
    {
        // NameToLayer gives -1 for a name outside its table; every layer name used in this file is
        // in it.
        GameObject go = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        go.transform.position = new Vector3(x, y, 0);
        // With no parent, SetParent receives null, which leaves the object at the root; the world
        // position set above is kept in both cases.
        go.transform.SetParent(parent?.transform);
        return go;
    }

    /// <summary>
    /// Adds a component and fills its fields, given as name and value pairs.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        // AddComponent runs Awake at once on an active object, before the loop below fills any
        // field, so a script's Awake sees only its default values and the filled ones become
        // visible from Start onward. The arguments must alternate name and value: an odd count
        // reads past the end of the array and throws.
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Loop.Set(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        // size and isTrigger are declared on BoxCollider2D and Collider2D; Loop.Set walks up the
        // base types until it finds each one.
        return Add<BoxCollider2D>(go, "size", new Vector2(width, height), "isTrigger", trigger);
    }

    public static GameObject Trigger(string name, float x, float y, float width, float height, string tag = "Untagged")
    {
        GameObject go = Make(name, x, y, tag, "Ignore Raycast");
        Box(go, width, height, true);
        return go;
    }

    public static GameObject Prefab(string name, string tag, string layer)
    {
        return Loop.Prefab(Make(name, 0, 0, tag, layer));
    }

    private static GameObject Hidden(string name)
    {
        GameObject go = Make(name, 0, 0);
        go.SetActive(false);
        return go;
    }

    private static Sprite[] Sprites(string name)
    {
        // Gives five sprites named with the given name plus an index, for example "Possum pizza 0"
        // through "Possum pizza 4".
        Sprite[] sprites = new Sprite[5];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = new Sprite { name = name + " " + i };
        }
        return sprites;
    }

    public static GameObject Enemy(string name, float x, float y, float width, float height, int health)
    {
        // An enemy gets the Enemy tag and layer, a solid box that moves with its own body, and an
        // EnemyHealth whose health is filled in after it has woken.
        GameObject go = Make(name, x, y, "Enemy", "Enemy");
        Add<Rigidbody2D>(go);
        Box(go, width, height);
        Add<Animator>(go);
        Add<AudioSource>(go);
        Add<EnemyHealth>(go, "health", health);
        return go;
    }
}
