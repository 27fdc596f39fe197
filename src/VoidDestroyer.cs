/*
 * Anything entering this trigger ends the run: it raises GameManager's preparing flag, detaches
 * the camera, plays the death sound and shows the game-over window.
 */
using System.Collections;
using UnityEngine;

public class VoidDestroyer : MonoBehaviour
{
    [SerializeField] private Transform mainCamera;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Later entries during the same death are ignored.
        if (GameManager.Instance.isPreparingNextLevel) return;

        StartCoroutine(Dying());
    }

    private IEnumerator Dying()
    {
        GameManager.Instance.isPreparingNextLevel = true;
        mainCamera.parent = null;
        AudioManager.Instance.Play("Death", true);
        CodeUtils.UI.GetWindow<GameOverScreen>().Show();

        yield return null;
    }
}
