/*
 * Arms a spike group for the level: on Start it hides itself when there is no current level or its
 * ID is 3 or less, otherwise it shows only the child whose index matches a random value from 0 to
 * 3. Any collider tagged Player entering its 2D trigger kills the player through GameManager.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SpikesBehavior : MonoBehaviour
{
    private Vector3 defaultPosition;
    private float targetHeight = 0.3f;

    private void Start()
    {
        if (GameManager.Instance.currentLevel != null)
        {
            Debug.Log("CURRENT LEVEL ID " + GameManager.Instance.currentLevel.ID);
        }
        // The check runs once at Start, using whichever level is current then.
        if (GameManager.Instance.currentLevel == null || GameManager.Instance.currentLevel.ID <= 3)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("ACTIVATING SPIKE");
            gameObject.SetActive(true);
            ActivateRandomSpike();
        }
    }

    private void ActivateRandomSpike()
    {
        int rng = UnityEngine.Random.Range(0, 4);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
            if (i == rng)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        GameManager.Instance.KillPlayer();
    }

    private void Update()
    {
    }
}
