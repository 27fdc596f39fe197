/*
 * Sends a star across the sky on repeat. After a random wait it tweens 21 units right and 6 down
 * over 1.5 seconds, then jumps to a random entry of defaultPositions and allows the next shot.
 * Nothing fires while the next level is being prepared.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CodeUtils.Utilities;

public class FallingStar : MonoBehaviour
{
    [SerializeField] private List<Vector3> defaultPositions = new List<Vector3>();

    private Vector3 defaultPosition;
    float startTime;
    bool shootingAllowed;

    float minRange = 4f;
    float maxRange = 8f;

    private void Awake()
    {
        defaultPosition = transform.localPosition;
    }

    void Start()
    {
        shootingAllowed = true;
        startTime = Time.time;
    }

    void Update()
    {
        if (GameManager.Instance.isPreparingNextLevel) return;

        // A fresh 4–8 second limit is drawn every frame, so the shot fires on the first frame
        // whose draw is below the elapsed time.
        if (shootingAllowed && Time.time - startTime > RandomStarTimeRange())
        {
            shootingAllowed = false;
            startTime = Time.time;

            ShootTheStar();
        }
    }

    private void ShootTheStar()
    {
        Vector3 newLocation = new Vector3(transform.localPosition.x + 21, transform.localPosition.y - 6, transform.localPosition.z);
        transform.DOLocalMove(newLocation, 1.5f).OnComplete(delegate
        {
            transform.localPosition = defaultPositions.PickRandom();
            shootingAllowed = true;
        });
    }

    private float RandomStarTimeRange()
    {
        return Random.Range(minRange, maxRange);
    }
}
