/*
 * Runs the player forward at a constant speed through CharacterController2D, turns a mouse press
 * into a jump request, and ties camera zoom and two background plane heights to the player's
 * height. Movement waits until the controller is fetched, half a second after Awake.
 * SetDefaultPosition puts the player and camera back; a second later it re-enables the player and
 * trail and clears GameManager's preparing flag so movement resumes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CharacterController2D))]
public class PlayerMovement : MonoBehaviour
{
    private CharacterController2D characterController;

    public GameObject playerObject;
    private Camera mainCameraComponent;
    private bool isJumping;

    [SerializeField] private float runSpeed = 30f;

    [SerializeField] private Transform mainCamera;

    [SerializeField] private Transform backgroundPlaneParallax;
    [SerializeField] private Transform backgroundOtherPlaneParallax;

    private float minHeight = 1.5f;
    private float maxHeight = 5f;

    private float planeMinHeight = -3f;
    private float planeMaxHeight = -2.5f;

    private Vector3 defaultPosition;
    private Vector3 previousPosition;
    private Vector3 cameraDefaults;

    private bool isReloaded;

    public void SetDefaultPosition()
    {
        isReloaded = false;
        mainCamera.parent = transform;
        mainCamera.localPosition = cameraDefaults;
        transform.localPosition = defaultPosition;

        // Reload runs up to its first yield right away, so the camera is detached again within
        // this call, after being placed at its offset from the player.
        StartCoroutine(Reload());
    }

    private IEnumerator Reload()
    {
        mainCamera.parent = null;
        GameManager.Instance.SetCameraDefaultPosition();
        yield return new WaitForSeconds(1f);
        playerObject.SetActive(true);
        GameManager.Instance.trail.SetActive(true);

        isReloaded = true;
        GameManager.Instance.isPreparingNextLevel = false;
    }

    private void Awake()
    {
        StartCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine()
    {
        cameraDefaults = mainCamera.localPosition;

        defaultPosition = transform.localPosition;
        mainCameraComponent = mainCamera.GetComponent<Camera>();
        yield return new WaitForSeconds(0.5f);
        characterController = GetComponent<CharacterController2D>();

        // Read again after the wait, replacing the value taken at the start of the routine.
        defaultPosition = transform.localPosition;
        previousPosition = transform.localPosition;

        isReloaded = true;
    }

    

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Set here and cleared after one physics step, so a click between steps is not lost
            // and gives exactly one jump request.
            isJumping = true;
        }      
    }

    void FixedUpdate()
    {
        if (characterController == null || !isReloaded || GameManager.Instance.isPreparingNextLevel) return;

        // Distance per step is fixedDeltaTime × runSpeed: 0.6 units with a 0.02 s step and the
        // default speed of 30.
        characterController.Move(1 * Time.fixedDeltaTime * runSpeed, false, isJumping);

        Debug.DrawLine(previousPosition, transform.localPosition, Color.red, 20f);
        previousPosition = transform.localPosition;

        isJumping = false;

        // Heights 1.5 to 5 map to t from 0 to 1, clamped. At y 3.25, t is 0.5, the size is 7.5 and
        // the first plane sits at -2.75; the planes go lower as the player rises.
        float t = Mathf.InverseLerp(minHeight, maxHeight, transform.localPosition.y);

        float newSize = Mathf.Lerp(6f, 9f, t);
        float newPlaneHeight = Mathf.Lerp(planeMinHeight, planeMaxHeight, 1f - t);
        float newOtherPlaneHeight = Mathf.Lerp(-0.8f, -0.68f, 1f - t);

        mainCameraComponent.orthographicSize = newSize;
        backgroundPlaneParallax.localPosition = new Vector3(backgroundPlaneParallax.localPosition.x, newPlaneHeight, backgroundPlaneParallax.localPosition.z);
        backgroundOtherPlaneParallax.localPosition = new Vector3(backgroundOtherPlaneParallax.localPosition.x, newOtherPlaneHeight, backgroundOtherPlaneParallax.localPosition.z);
    }
}
