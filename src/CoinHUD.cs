/*
 * Keeps a coin count and mirrors it into a text label; the setter refreshes the label on each
 * change, and Show repaints it.
 */
using CodeUtils;
using UnityEngine;
using UnityEngine.UI;

public class CoinHUD : Window
{
    [SerializeField] private Text countText;
    private int _countValue;
    public int countValue
    {
        get => _countValue;
        set
        {
            _countValue = value;
            countText.text = _countValue.ToString();
        }
    }

    public override void Show()
    {
        base.Show();

        countText.text = countValue.ToString();
    }
}
