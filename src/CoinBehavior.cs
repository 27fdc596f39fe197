/*
 * A single collectible coin. The first player-tagged contact plays a sound, adds one to the coin
 * HUD count, switches the animator to its gathered state at a random spin, and hides the sprite a
 * second later. A level-restart event makes it visible and ungathered again and puts it back at
 * its starting local position.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CoinBehavior : MonoBehaviour
{
    private Animator animator;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Set on pickup and cleared only by a restart, so each coin counts once per run.
    /// </summary>
    private bool coinDeactivated;
    private Vector3 defaultLocation;

    void Awake()
    {
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        coinDeactivated = false;
        defaultLocation = transform.localPosition;

        GameManager.Instance.onGameLostAndRestarted.AddListener(LevelRestarted);
    }

    private void LevelRestarted()
    {
        // Sprawdzamy czy moneta jest aktywna
        if (!gameObject.activeSelf || !gameObject.transform.parent.parent.parent.parent.gameObject.activeSelf) return;

        coinDeactivated = false;
        animator.SetBool("coinGathered", false);
        spriteRenderer.enabled = true;
        transform.localPosition = defaultLocation;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player") || coinDeactivated) return;

        AudioManager.Instance.Play("Coin", true);
        CodeUtils.UI.GetWindow<CoinHUD>().countValue++;

        DeactivateCoin();
    }

    private void DeactivateCoin()
    {
        if (!spriteRenderer.enabled || coinDeactivated) return;

        // Stops the bobbing tween started by the coin group, so the coin stays where it was
        // caught.
        transform.DOKill();

        coinDeactivated = true;
        animator.SetBool("coinGathered", true);
        RandomizeZRotation(transform);
        StartCoroutine(CoinVanish());
            
    }

    private void RandomizeZRotation(Transform objectToRotate)
    {
        float randomZ = Random.Range(0f, 360f);
        Vector3 currentRotation = objectToRotate.rotation.eulerAngles;
        currentRotation.z = randomZ;
        objectToRotate.rotation = Quaternion.Euler(currentRotation);
    }

    private IEnumerator CoinVanish()
    {
        // The delay leaves the gathered animation visible before the sprite goes.
        yield return new WaitForSeconds(1f);
        spriteRenderer.enabled = false;
    }

    
}
