/*
 * Drives the player's animator and a tumbling spin during jumps. StartJumping sets the jump bool
 * and flag, and while the flag holds, Update turns every child 0.1 degree about x each frame.
 * EndJumping clears both, restores the first two children's saved rotations and refuses new jumps
 * for 0.2 seconds. DestroyFlag and GoBackToIdle toggle a separate animator bool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimations : MonoBehaviour
{
    public bool isJumping;

    private Animator animator;

    private bool jumpingEndInProgress;
    private float jumpTime;

    readonly string animatorTrigger = "isJumping";
    private List<Transform> playerParts = new List<Transform>();
    /// <summary>
    /// World rotations taken in Awake, in the same child order as playerParts.
    /// </summary>
    private List<Quaternion> defaultRotations = new List<Quaternion>();

    public void DestroyFlag()
    {
        animator.SetBool("shouldDestroy", true);
    }

    public void GoBackToIdle()
    {
        animator.SetBool("shouldDestroy", false);
    }

    private void Awake()
    {
        animator = GetComponent<Animator>();
        foreach(Transform child in transform)
        {
            playerParts.Add(child);
            defaultRotations.Add(child.rotation);
        }
    }

    public void StartJumping()
    {
        if (jumpingEndInProgress) return;

        animator.SetBool(animatorTrigger, true);
        isJumping = true;
    }

    public void EndJumping()
    {
        // The active check matters because a coroutine cannot start on an inactive object.
        if (!isJumping || !gameObject.activeSelf) return;

        jumpingEndInProgress = true;
        isJumping = false;
        animator.SetBool(animatorTrigger, false);

        for(int i = 0; i < 2; i++)
        {
            playerParts[i].rotation = defaultRotations[i];
        }

        StartCoroutine(JumpingEnd());
    }

    private IEnumerator JumpingEnd()
    {
        yield return new WaitForSeconds(0.2f);
        jumpingEndInProgress = false;
    }

    private void Update()
    {
        if (!isJumping) return;

        Spin();
    }

    private void Spin()
    {
        foreach(Transform part in playerParts)
        {
            Vector3 angles = part.rotation.eulerAngles ;
            // This runs per frame, so spin speed follows frame rate: 6 degrees a second at 60 fps.
            Quaternion newRotation = Quaternion.Euler(angles.x + 0.1f, angles.y, angles.z);
            part.rotation = newRotation;
        }
        
    }
}
