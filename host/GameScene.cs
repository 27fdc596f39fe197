// The scene that Unity would load, and the Resources that the scripts load, built in code with
// blank placeholder art: boxes, empty sprites and materials, sound clips that have only a name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    public readonly Transform player, mainCamera, plane, otherPlane, star, clouds;
    public readonly PlayerAnimations animations;
    public readonly ParallaxCamera parallax;
    public readonly GameOverScreen gameOver;
    public readonly Text leftLevel, rightLevel, coins, percent;
    public readonly Image progress, revive;

    private readonly List<GameObject> roots = new List<GameObject>();

    public GameScene(int seed)
    {
        // Runs before anything is built, since every script added below registers itself in Loop's
        // static list.
        Loop.Reset();
        // Seeded before any script wakes, so scenes built with the same seed draw the same numbers
        // from Random.
        Random.InitState(seed);
        AddResources();

        GameManager manager = Add("GameManager", null).AddComponent<GameManager>();

        GameObject sound = Add("AudioManager", null);
        // Clips are looked up by name; GameManager plays "Death".
        Set(sound.AddComponent<AudioManager>(), "audioSource", sound.AddComponent<AudioSource>(),
            "sounds", new List<AudioClip> { new AudioClip { name = "Coin" }, new AudioClip { name = "Death" } });

        LevelGenerator generator = Add("LevelGenerator", null).AddComponent<LevelGenerator>();

        // The player stands on the start chunk's spawn point: the level holder's (-2, 0) plus (0, 0.5).
        GameObject playerObject = Box("Player", null, -2f, 0.5f, 1f, 1f, false);
        playerObject.tag = "Player";
        player = playerObject.transform;
        // Gravity 9.81 times 2.5 gives a fall of about 24.5 units per second squared.
        playerObject.AddComponent<Rigidbody2D>().gravityScale = 2.5f;
        GameObject visible = Add("Visible", player);
        visible.AddComponent<Animator>();
        animations = visible.AddComponent<PlayerAnimations>();
        Add("Body", visible.transform);
        Add("Head", visible.transform, 0f, 0.3f);
        GameObject trail = Add("Trail", player, -0.5f);
        // A child of the player so it follows it; GameManager keeps this (4, 1, -10) as the offset
        // it restores on a revive.
        mainCamera = Add("Main Camera", player, 4f, 1f, -10f).transform;
        mainCamera.gameObject.AddComponent<Camera>().orthographicSize = 6f;
        plane = Add("BackgroundPlane", mainCamera, 0f, -2.5f, 10f).transform;
        otherPlane = Add("OtherPlane", mainCamera, 0f, -0.68f, 10f).transform;

        CharacterController2D controller = playerObject.AddComponent<CharacterController2D>();
        // The ground check sits at y -0.5, the bottom edge of the player's one-unit box.
        Set(controller, "jumpForce", 450f, "groundCheck", Add("GroundCheck", player, 0f, -0.5f).transform);
        controller.onJumpEvent.AddListener(animations.StartJumping);
        controller.onLandEvent.AddListener(animations.EndJumping);
        PlayerMovement movement = playerObject.AddComponent<PlayerMovement>();
        movement.playerObject = visible;
        Set(movement, "mainCamera", mainCamera, "backgroundPlaneParallax", plane, "backgroundOtherPlaneParallax", otherPlane);

        // Child 0 the sun, 1 to 5 the layers, then the shooting star and a sprite.
        Transform sky = Add("Parallax", null).transform;
        parallax = sky.gameObject.AddComponent<ParallaxCamera>();
        Add("Sun", sky, 0f, 2f, 20f);
        List<BackgroundParallax> layers = new List<BackgroundParallax>();
        for (int i = 1; i <= 5; i++)
        {
            // Layer 1 is at y 0.5, z 15, speed 0.2; layer 5 at y 2.5, z 11, speed 1. Five layers
            // match the five materials of each theme.
            Transform pivot = Add("Layer" + i, sky, 0f, i * 0.5f, 16f - i).transform;
            layers.Add(new BackgroundParallax { pivot = pivot, material = new Material { name = "Layer" + i }, speed = 0.2f * i });
        }
        star = Add("FallingStar", sky, -10f, 8f, 18f).transform;
        Set(star.gameObject.AddComponent<FallingStar>(), "defaultPositions",
            new List<Vector3> { new Vector3(-10f, 8f, 18f), new Vector3(-6f, 9f, 18f), new Vector3(-2f, 8.5f, 18f) });
        clouds = Add("Clouds", sky, 0f, 4f, 12f).transform;
        clouds.gameObject.AddComponent<SpriteRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(20f, 4f, 0f));
        Set(clouds.gameObject.AddComponent<ParallaxEffect>(), "parallaxCamera", mainCamera.gameObject, "effect", 0.5f);
        Set(parallax, "mainCamera", mainCamera, "backgrounds", layers);

        // A trigger 10000 wide spanning y -7 to -5, below every platform top at y 0.
        Set(Box("Void", null, 0f, -6f, 10000f, 2f, true).AddComponent<VoidDestroyer>(), "mainCamera", mainCamera);

        // Each window shows or hides its one child, the panel that holds what it displays.
        GameObject coinWindow = Add("CoinHUD", null);
        coins = Add("Count", Add("Panel", coinWindow.transform).transform).AddComponent<Text>();
        Set(coinWindow.AddComponent<CoinHUD>(), "countText", coins);

        GameObject scoreWindow = Add("ScoreHUD", null);
        Transform scorePanel = Add("Panel", scoreWindow.transform).transform;
        progress = Add("Progress", scorePanel).AddComponent<Image>();
        leftLevel = Add("Left", scorePanel).AddComponent<Text>();
        rightLevel = Add("Right", scorePanel).AddComponent<Text>();
        Set(scoreWindow.AddComponent<ScoreHUD>(), "progressBar", progress, "leftLevelText", leftLevel, "rightLevelText", rightLevel);

        GameObject overWindow = Add("GameOverScreen", null);
        Transform overPanel = Add("Panel", overWindow.transform).transform;
        revive = Add("Revive", overPanel).AddComponent<Image>();
        percent = Add("Percent", overPanel).AddComponent<Text>();
        gameOver = overWindow.AddComponent<GameOverScreen>();
        Set(gameOver, "reviveImage", revive, "changeSpeed", 0.2f, "percentCompletedText", percent, "playerMovement", movement,
            "reviveAdAvailableText", Add("AdAvailable", overPanel).AddComponent<Text>(),
            "reviveAdUnavailableText", Add("AdUnavailable", overPanel).AddComponent<Text>());

        // With two themes, odd level IDs get Day (dark text, backgrounds shown) and even ones
        // Night (light text, backgrounds hidden).
        Set(manager, "levelGenerator", generator, "playerMovement", movement, "playerAnimations", animations, "mainCamera", mainCamera,
            "colorThemes", new List<ColorTheme> { Theme("Day", new Color(0.1f, 0.1f, 0.3f), true), Theme("Night", new Color(1f, 1f, 0.8f), false) });
        manager.parallax = parallax;
        manager.trail = trail;

        // As a scene loads: every object is in place before the first Awake, the GameManager's.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    public void Run(float seconds, System.Action everySecond = null)
    {
        // 3 seconds at a deltaTime of 0.02 gives 150 frames.
        for (int frames = (int)System.MathF.Round(seconds / Time.deltaTime); frames > 0; frames--)
        {
            Loop.Frame();
            // Counts the global frame number, not the frames of this call, and is once a second
            // only when deltaTime is 0.02.
            if (Time.frameCount % 50 == 0) everySecond?.Invoke();
        }
    }

    public static IEnumerable<Transform> Descendants(Transform root) =>
        new[] { root }.Concat(root.Cast<Transform>().SelectMany(Descendants));

    private void AddResources()
    {
        Transform start = Prefab("Chunks/Start");
        // The start platform spans x -2 to 10 with its top at y 0; the edge sits at its right end.
        Add("Spawn", start, 0f, 0.5f);
        Box("Platform", start, 4f, -0.5f, 12f, 1f, false);
        Add("Edge", start, 10f);

        // Chunks 10 to 14 long; every other one has its coins at jump height. The spikes stand in the
        // middle, 4 units or more from either end: past where a jump over a gap lands, and far enough
        // from the next gap for a second jump.
        for (int i = 1; i <= 17; i++)
        {
            Transform chunk = Prefab("Chunks/Easy/Chunk" + i);
            // Lengths run 11, 12, 13, 14, 10 and repeat.
            float length = 10 + i % 5;
            Transform platform = Box("Platform", chunk, length / 2f, -0.5f, length, 1f, false).transform;
            // Relative to the platform's center: the coins run from 1.5 to 4.7 along the chunk, at
            // y 0.5 on the ground for even i or 1.3 for odd i.
            GameObject coinsGroup = Add("Coins", platform, 1.5f - length / 2f, 1f + i % 2 * 0.8f);
            coinsGroup.AddComponent<CoinsGroup>();
            for (int k = 0; k < 5; k++)
            {
                GameObject coin = Box("Coin", coinsGroup.transform, k * 0.8f, 0f, 0.5f, 0.5f, true);
                coin.AddComponent<SpriteRenderer>();
                coin.AddComponent<Animator>();
                coin.AddComponent<CoinBehavior>();
            }
            GameObject spikes = Add("Spikes", platform, 0f, 0.75f);
            // Kinematic, so it never falls; as the spike boxes' rigidbody it makes Physics2D pass
            // their trigger messages to this object.
            spikes.AddComponent<Rigidbody2D>().isKinematic = true;
            spikes.AddComponent<SpikesBehavior>();
            for (int k = 0; k < 4; k++)
            {
                // Centers at -1, -1/3, 1/3 and 1 from the middle, covering 1.25 either side and
                // sitting on the platform from y 0 to 0.5.
                Box("Spike", spikes.transform, k * 2f / 3f - 1f, 0f, 0.5f, 0.5f, true);
            }
            Add("Edge", chunk, length);
        }

        Transform finish = Prefab("Chunks/Finish");
        Box("Platform", finish, 4f, -0.5f, 8f, 1f, false);
        Add("End", finish, 4f);

        for (int i = 1; i <= 8; i++)
        {
            Prefab("Plan_" + i).gameObject.AddComponent<MeshRenderer>();
        }
    }

    private static Transform Prefab(string path)
    {
        GameObject prefab = new GameObject(path);
        Resources.Add(path, prefab);
        return prefab.transform;
    }

    private GameObject Add(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject created = new GameObject(name);
        // Parentless objects start inactive, so nothing under them wakes until the constructor
        // activates them in order.
        if (parent == null)
        {
            created.SetActive(false);
            roots.Add(created);
        }
        // The parent setter keeps the world position and so rewrites localPosition; the position
        // is set only after it.
        created.transform.parent = parent;
        created.transform.localPosition = new Vector3(x, y, z);
        return created;
    }

    private GameObject Box(string name, Transform parent, float x, float y, float width, float height, bool trigger)
    {
        GameObject created = Add(name, parent, x, y);
        BoxCollider2D box = created.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return created;
    }

    private static ColorTheme Theme(string name, Color textColor, bool showBackgrounds)
    {
        ColorTheme theme = new ColorTheme { textColor = textColor, showBackgrounds = showBackgrounds };
        for (int i = 1; i <= 5; i++)
        {
            theme.materials.Add(new Material { name = name + i });
        }
        return theme;
    }

    // Sets serialized fields by name, as the inspector does.
    private static void Set(object component, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            component.GetType().GetField((string)namesAndValues[i], System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(component, namesAndValues[i + 1]);
        }
    }
}
