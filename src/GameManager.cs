using System.Collections.Generic;
using CodeUtils;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Colours of a level: the background layer materials, the HUD text colour and whether the
/// backgrounds show.
/// </summary>
[System.Serializable]
public class ColorTheme
{
    public List<Material> materials = new List<Material>();
    public Color textColor;
    public bool showBackgrounds;
}

/// <summary>
/// Joins the game: starts the levels in turn, follows the player's progress, and ends, restarts and
/// revives the run.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public UnityEvent onGameLostAndRestarted = new UnityEvent();
    public UnityEvent onNextLevelSetting = new UnityEvent();
    public ParallaxCamera parallax;
    public bool isPreparingNextLevel;
    public LevelInfo currentLevel;
    public GameObject trail;

    [SerializeField] private LevelGenerator levelGenerator;
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private PlayerAnimations playerAnimations;
    [SerializeField] private Transform mainCamera;
    [SerializeField] private List<ColorTheme> colorThemes = new List<ColorTheme>();

    private Vector3 cameraOffset;
    private Transform lastPlatform;

    private void Awake()
    {
        Instance = this;
        // Read in Awake, before anything moves the camera, so it holds the offset from the player
        // as the scene placed it.
        cameraOffset = mainCamera.localPosition;

        onGameLostAndRestarted.AddListener(playerAnimations.GoBackToIdle);
        PluginManager.onVideoStarted += placement => UI.GetWindow<GameOverScreen>().BlockTimer();
        PluginManager.onVideoRewarded += placement => UI.GetWindow<GameOverScreen>().Continue();
    }

    private void Start()
    {
        levelGenerator.GenerateLevelOnLoad(1);
    }

    public void ActivateLevelOnStart()
    {
        Transform holders = levelGenerator.transform;
        StartLevel(holders.GetChild(holders.childCount - 1).GetComponent<LevelInfo>());

        UI.GetWindow<ScoreHUD>().Show();
        UI.GetWindow<CoinHUD>().Show();
    }

    private void Update()
    {
        if (isPreparingNextLevel || currentLevel == null) return;

        Vector3 player = playerMovement.transform.position;
        float endX = currentLevel.endPoint.position.x;
        // Clamped to 0..1; a level whose start and end share an x gives 0.
        UI.GetWindow<ScoreHUD>().SetProgress(Mathf.InverseLerp(currentLevel.startPoint.position.x, endX, player.x));

        // The last platform reached is the last one the player has been above.
        foreach (Transform platform in currentLevel.levelHolder)
        {
            Bounds bounds = platform.GetComponent<Collider2D>().bounds;
            // A platform counts once its left edge is at or behind the player and its top is below
            // the player's center.
            if (bounds.min.x <= player.x && bounds.max.y < player.y)
            {
                lastPlatform = platform;
            }
        }

        if (player.x > endX)
        {
            NextLevel();
        }
    }

    private void NextLevel()
    {
        // Set first so Update stops tracking and KillPlayer is ignored while the next level is set
        // up.
        isPreparingNextLevel = true;
        playerMovement.playerObject.SetActive(false);
        trail.SetActive(false);

        int nextID = currentLevel.ID + 1;
        // With no holder of the next ID, the current level stays.
        foreach (Transform holder in levelGenerator.transform)
        {
            LevelInfo level = holder.GetComponent<LevelInfo>();
            if (level.ID == nextID)
            {
                StartLevel(level);
            }
        }
        onNextLevelSetting.Invoke();

        playerMovement.SetDefaultPosition();
    }

    private void StartLevel(LevelInfo level)
    {
        if (currentLevel != null)
        {
            currentLevel.gameObject.SetActive(false);
        }
        level.gameObject.SetActive(true);
        currentLevel = level;
        // A revive before any platform is reached puts the player on the level's first one.
        lastPlatform = level.levelHolder[0];

        ScoreHUD scoreHUD = UI.GetWindow<ScoreHUD>();
        scoreHUD.SetCurrentLevel(level.ID);

        // IDs start at 1: with two themes, ID 1 takes theme 0, 2 takes 1, 3 takes 0; an ID below 1
        // gives a negative index and throws.
        ColorTheme theme = colorThemes[(level.ID - 1) % colorThemes.Count];
        parallax.SwapColors(theme.materials);
        scoreHUD.SetTextColor(theme.textColor);
        if (theme.showBackgrounds)
        {
            parallax.EnableBackgrounds();
        }
        else
        {
            parallax.DisableBackgrounds();
        }

        // Coin groups are laid out when the backgrounds finish loading, before later levels exist;
        // the restart event lays out this level's groups.
        onGameLostAndRestarted.Invoke();
    }

    public void KillPlayer()
    {
        // A second death, or one during a level change, plays no sound and opens no screen.
        if (isPreparingNextLevel) return;

        isPreparingNextLevel = true;
        AudioManager.Instance.Play("Death", true);
        UI.GetWindow<GameOverScreen>().Show();

        playerAnimations.DestroyFlag();
        trail.SetActive(false);
    }

    public void SetCameraDefaultPosition()
    {
        mainCamera.parent = playerMovement.transform;
        mainCamera.localPosition = cameraOffset;
    }

    /// <summary>
    /// Revive: stands the player, still, on the left end of the last platform it reached.
    /// </summary>
    public void ResetPlayer()
    {
        Bounds platform = lastPlatform.GetComponent<Collider2D>().bounds;
        Transform player = playerMovement.transform;
        // One unit in from the left edge and one above the top, so the one-unit player box drops
        // 0.5 onto it.
        player.position = new Vector3(platform.min.x + 1f, platform.max.y + 1f, player.position.z);
        // Cleared so the fall speed at death doesn't carry over.
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        playerMovement.playerObject.SetActive(true);
        trail.SetActive(true);
        SetCameraDefaultPosition();
        playerAnimations.GoBackToIdle();
    }
}
