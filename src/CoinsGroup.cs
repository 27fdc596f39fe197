/*
 * Shows a random handful of bobbing coins among its children. Awake records each child's local
 * position and hides all the children. When the parallax reports its backgrounds built, and on
 * every restart, there is a one-in-two chance that the first four or five children are shown, put
 * back on their recorded spots and tweened. A restart also returns the group to its starting
 * place.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CoinsGroup : MonoBehaviour
{
    private Vector3 defaultLocation;
    private readonly List<Vector3> coinLocations = new List<Vector3>();
    private void Awake()
    {
        defaultLocation = transform.localPosition;
        foreach (Transform child in transform)
        {
            coinLocations.Add(child.localPosition);
        }
        InitialPreparation();

        GameManager.Instance.parallax.onAllPrefabsLoaded.AddListener(InitializeCoins);
        GameManager.Instance.onGameLostAndRestarted.AddListener(LevelRestarted);
    }

    private void LevelRestarted()
    {
        InitialPreparation();
        InitializeCoins();
        transform.localPosition = defaultLocation;
    }

    private void InitialPreparation()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void InitializeCoins()
    {
        // Integer Random.Range excludes its maximum, so this is 0 or 1, and only 1 shows coins.
        int random = Random.Range(0, 2);

        if (random != 1) return;

        // This is 4 or 5, so the group needs at least five children, matching the five delays.
        int amount = Random.Range(4, 6);
        ActivateCoins(amount);


    }

    private void ActivateCoins(int amount)
    {
        // Delays go by child index: coin 3 starts at once and coin 4 waits 0.8 s.
        float[] delayTimes = { 0.4f, 0.2f, 0.6f, 0f, 0.8f };

        for(int i = 0; i < amount; i++)
        {
            Transform child = transform.GetChild(i);

            child.gameObject.SetActive(true);

            // Each coin bobs 0.05 units up and back from its own place, forever, until a pickup or the
            // next layout kills the tween.
            child.DOKill();
            child.localPosition = coinLocations[i];
            Vector3 newLocation = new Vector3(child.localPosition.x, child.localPosition.y + 0.05f, child.localPosition.z);
            child.DOLocalMove(newLocation, 1f)
                 .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetDelay(delayTimes[i]);
        }
    }
}
