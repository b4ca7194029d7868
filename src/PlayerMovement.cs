/*
 * Drives one player: Update reads that player's own axes and attack button, and FixedUpdate turns
 * them into velocity, facing and a dash impulse. A dash opens a one-second window in which bumping
 * into the antenna holder takes the antenna, while touching a loose antenna picks it up. Both
 * cases parent the antenna to this player and call GameManager.AddAntennaSignal so this player
 * starts charging.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour
{
    private Rigidbody body;
    private float forward;
    private float sides;
    private Vector3 movement;
    private Vector3 dir;
    public Player player;
    public Antenna holdingAntenna;
    [SerializeField] public float speed = 1.5f;
    [SerializeField] public float dashForce = 80f;
    bool OnGround;
    bool dashing;
    bool attack;
    [SerializeField] ParticleSystem dashParticle;
    [SerializeField] ParticleSystem speedParticles;
    [SerializeField] Animator animator;
    [SerializeField] AudioSource boost;
    public enum Player
    {
        playerOne,
        playerTwo
    }
    string horizontal = "Horizontal";
    string vertical = "Vertical";

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        // Builds axis names such as Horizontal1 or Vertical2, so player must already be set in the
        // inspector when Awake runs.
        horizontal += player.Equals(Player.playerOne) ? "1" : "2";
        vertical += player.Equals(Player.playerOne) ? "1" : "2";
    }
    public void PlaySpeedParticles()
    {
        boost.Play();
        speedParticles.Play();
    }
    public void StopPlayParticles()
    {
        boost.Stop();
        speedParticles.Stop();
    }
    IEnumerator Dash()
    {
        boost.Play();
        dashParticle.Play();
        dashing = true;
        yield return new WaitForSeconds(1);
        dashing = false;
    }
    private void Update()
    {
        forward = Input.GetAxisRaw(vertical);
        sides = Input.GetAxisRaw(horizontal);
        movement = new Vector3(sides, 0, forward);
        // Adding the current facing bends the turn: facing +z with input (1,0,0) gives (1,0,1), a
        // 45 degree step; with no input the facing stays as is.
        dir = movement + transform.forward;
        transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        // Button-down holds for one frame, so the press is kept for the next physics step.
        attack |= Input.GetButtonDown(player.Equals(Player.playerOne) ? "Attack1" : "Attack2");
    }
    void FixedUpdate()
    {
        if (attack)
        {
            attack = false;
            body.AddForce(transform.forward * dashForce, ForceMode.Impulse);
            animator.SetTrigger("Attack");
            // Restarting Dash gives a full second of dashing from the latest attack.
            StopAllCoroutines();
            StartCoroutine(Dash());
        }
        if (forward != 0 || sides != 0)
        {
            transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        }
        if (OnGround)
        {
            if (forward != 0 || sides != 0)
            {
                // Speed is added every physics step rather than set, so with speed 1.5 and full
                // sideways input, velocity grows by 1.5 each step.
                body.velocity += movement * speed;
            }
        }
        if (sides != 0 || forward != 0)
        {
            animator.SetBool("Walking", true);
        }
        else if (body.velocity == Vector3.zero)
        {
            animator.SetBool("Walking", false);

        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            print("hit player");
            // A steal needs the other player to hold an antenna and this player to be inside its
            // dash window.
            if (other.gameObject.GetComponent<PlayerMovement>().holdingAntenna && dashing)
            {
                print("Stealed antenna");
                Antenna antennaHolding = other.gameObject.GetComponent<PlayerMovement>().holdingAntenna;
                other.gameObject.GetComponent<PlayerMovement>().holdingAntenna = null;
                // Places the antenna ahead of this player before parenting it, so it then moves
                // with the new holder.
                antennaHolding.transform.position = transform.position + transform.forward + Vector3.forward;
                antennaHolding.transform.SetParent(transform);
                holdingAntenna = antennaHolding;
                GameManager.Instance.AddAntennaSignal(player);
            }
        }
        else if (other.gameObject.CompareTag("Antenna"))
        {
            print("hit antenna");
            other.transform.SetParent(transform);
            // Turning the antenna's collider into a trigger stops it pushing against its carrier.
            other.gameObject.GetComponentInChildren<Collider>().isTrigger = true;
            holdingAntenna = other.gameObject.GetComponent<Antenna>();
            GameManager.Instance.AddAntennaSignal(player);
        }
        else if (other.gameObject.CompareTag("Ground"))
        {
            OnGround = true;
        }
    }
}
