using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves the player's body: the run speed, a jump from the ground, and events when a jump starts and
/// when the player lands.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class CharacterController2D : MonoBehaviour
{
    [SerializeField] private float jumpForce = 400f;
    [SerializeField] private Transform groundCheck;
    // Kept below one physics step of a jump, so a jump leaves the ground at once.
    [SerializeField] private float groundedRadius = 0.05f;

    public UnityEvent onJumpEvent = new UnityEvent();
    public UnityEvent onLandEvent = new UnityEvent();

    private Rigidbody2D body;
    private bool grounded;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    public void Move(float move, bool crouch, bool jump)
    {
        bool wasGrounded = grounded;
        grounded = false;
        foreach (Collider2D collider in Physics2D.OverlapCircleAll(groundCheck.position, groundedRadius))
        {
            if (collider.gameObject != gameObject && !collider.isTrigger)
            {
                grounded = true;
            }
        }
        if (grounded && !wasGrounded)
        {
            onLandEvent.Invoke();
        }

        // 10 units a second for each unit of move.
        body.velocity = new Vector2(move * 10f, body.velocity.y);

        if (grounded && jump)
        {
            grounded = false;
            body.AddForce(new Vector2(0f, jumpForce));
            onJumpEvent.Invoke();
        }
    }
}
