/*
 * Drives the progress bar and the current and next level labels; level 7 shows 7 and 8.
 * SetProgress is ignored while the next level is being prepared, so the bar holds its last fill.
 */
using CodeUtils;
using UnityEngine;
using UnityEngine.UI;

public class ScoreHUD : Window
{
    [SerializeField] private Image progressBar;
    [SerializeField] private Text leftLevelText;
    [SerializeField] private Text rightLevelText;

    public void SetProgress(float progress)
    {
        if (GameManager.Instance.isPreparingNextLevel)
        {
            return;
        }
        progressBar.fillAmount = progress;
    }

    public string GetProgressText()
    {
        // Truncates, so a fill of 0.876 reads 87% completed.
        return (int)(progressBar.fillAmount * 100) + "% completed";
    }

    public void SetCurrentLevel(int level)
    {
        leftLevelText.text = level.ToString();
        rightLevelText.text = (level + 1).ToString();
    }

    public void SetTextColor(Color color)
    {
        color.a = 255;
        leftLevelText.color = color;
        rightLevelText.color = color;
    }
}
