/*
 * Sprite parallax: each LateUpdate places the sprite at startPosition plus effect times the
 * parallax camera's x, and moves startPosition by one sprite width once the camera passes it.
 */
using UnityEngine;

public class ParallaxEffect : MonoBehaviour
{
    [SerializeField] private GameObject parallaxCamera;
    [SerializeField] private float effect;

    private float length;
    private float startPosition;

    private void Start()
    {
        startPosition = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    private void LateUpdate()
    {
        float distance = (parallaxCamera.transform.position.x * (1 - effect));
        float temp = (parallaxCamera.transform.position.x * effect);

        transform.position = new Vector3(startPosition + temp, transform.position.y, transform.position.z);

        // For example, with width 10, start 0, effect 0.5 and camera x 21, distance 10.5 exceeds
        // 10, so start becomes 10.
        if(distance > startPosition + length)
        {
            startPosition += length;
        }
        else if(distance < startPosition - length)
        {
            startPosition -= length;
        }

        
    }
}
