/*
 * Runs a revive countdown on the loss screen: Show refills the radial image to 1, Update drains it
 * toward 0, and reaching 0 restarts the level unless BlockTimer froze the countdown. ContinueLevel
 * requests a video through PluginManager, and Continue revives the player after a one-second
 * delay. The wasAdWatched flag stays set during that delay so neither restart nor continue can run
 * again.
 */
using System.Collections;
using CodeUtils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverScreen : Window
{
    [SerializeField] private Image reviveImage;
    [SerializeField] private float changeSpeed;
    private float currentValue;

    [SerializeField] private Text reviveAdAvailableText;
    [SerializeField] private Text reviveAdUnavailableText;
    [SerializeField] private Text percentCompletedText;

    [SerializeField] private PlayerMovement playerMovement;

    private bool wasAdWatched;
    private bool blockTimer;

    public void RestartLevel()
    {
        if (wasAdWatched)
        {
            return;
        }
        GameManager.Instance.onGameLostAndRestarted.Invoke();
        playerMovement.SetDefaultPosition();

        Hide();
    }

    public void ContinueLevel()
    {
        if (wasAdWatched)
        {
            return;
        }

        PluginManager.ShowVideoForCoin("GAME");
        PluginManager.CacheVideo("GAME");
    }

    public void Continue()
    {
        wasAdWatched = true;
        StartCoroutine(Continuing());
    }

    IEnumerator Continuing()
    {
        // The flag is cleared only after the revive steps, so restart and continue requests during
        // this second are ignored.
        yield return new WaitForSeconds(1);
        GameManager.Instance.ResetPlayer();
        Hide();
        GameManager.Instance.isPreparingNextLevel = false;
        wasAdWatched = false;
    }

    public override void Show()
    {
        reviveAdAvailableText.gameObject.SetActive(false);
        reviveAdUnavailableText.gameObject.SetActive(false);
        blockTimer = false;
        percentCompletedText.text = UI.GetWindow<ScoreHUD>().GetProgressText();
        currentValue = 1;
        reviveImage.fillAmount = currentValue;

        reviveAdAvailableText.gameObject.SetActive(true);

        base.Show();
    }

    public void BlockTimer()
    {
        blockTimer = true;
    }

    void SetCurrentValue(float value)
    {
        currentValue = value;
        reviveImage.fillAmount = currentValue;

        if (value <= 0 && !blockTimer)
        {
            RestartLevel();
        }
    }

    void Update()
    {
        // Stopping once the value reaches 0 means RestartLevel fires only once per showing.
        if (!isShown || currentValue <= 0 || blockTimer)
        {
            return;
        }

        // MoveTowards drains changeSpeed units per second without passing 0; with changeSpeed 0.25
        // a full image empties in four seconds.
        currentValue = Mathf.MoveTowards(currentValue, 0, changeSpeed * Time.deltaTime);
        SetCurrentValue(currentValue);
    }
}
