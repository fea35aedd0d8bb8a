using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    //An instance of player controller to access its varibales and methods
    public static PlayerController pcSingle;

    //Input for movement
    private float horizontal, vertical;
    //Input for jump
    private bool jump;
    //Input for dash
    private bool dash;
    //Input for inspect
    private bool inspect;

    public bool onGround;
    public bool dead;

    //Animator for the player
    public Animator anim;
    //The player camera
    public Camera cam;
    //The player rigidbody
    public Rigidbody rb;
    //UI manager for player
    public PlayerUIManager uiManager;

    //Input vector for player to be used when dashing
    private Vector3 inputVec;

    //Players default attacks. Used to swap attacks
    public List<PlayerAttacksBase> basicAttacks;
    public List<PlayerAttacksBase> specialAttacks;
    public List<PlayerAttacksBase> defenseUtilities;
    public List<PlayerAttacksBase> supportUtilities;

    //The players new attacks. Used to swap attacks
    public List<PlayerAttacksBase> NAbasicAttacks;
    public List<PlayerAttacksBase> NAspecialAttacks;
    public List<PlayerAttacksBase> NAdefenseUtilities;
    public List<PlayerAttacksBase> NAsupportUtilities;

    public float maxHealth = 100;
    public float health = 100;
    public int skillPoints = 9999;
    public float runSpeed = 5.0f;
    public float rotationSpeed = 40f;
    public float jumpSpeed = 10.0f;
    public float dashSpeed = 10.0f;
    public float dashTime = .2f;

    /// <summary>
    /// First instance becomes the singleton; any later duplicate destroys its parent object, so the
    /// player must be parented.
    /// </summary>
    private void Awake()
    {
        if(pcSingle == null)
        {
            pcSingle = this;
        }
        else if (pcSingle != null && pcSingle != this)
        {
            Destroy(gameObject.transform.parent.gameObject);
        }   
    }

    // Start is called before the first frame update
    void Start()
    {
  
        InitSkillDesc();
    }

    // Update is called once per frame
    void Update()
    {

        Inputs();
        CheckInspect();
        Movement();

        //Direct user input will go to the animator
        UpdateAnimator();
    }

    private void Inputs()
    {
        //Inputs
        horizontal = Input.GetAxisRaw("Horizontal");
        vertical = Input.GetAxisRaw("Vertical");
        inspect = Input.GetButtonDown("Fire3");
        jump = Input.GetButtonDown("Jump");
        dash = Input.GetButtonDown("Dash");
    }

    private void FixedUpdate()
    {
        // Extra downward acceleration each physics step, added to whatever gravity the rigidbody
        // already gets.
        rb.AddForce(0, -9.8f, 0, ForceMode.Acceleration);
    }

    private void Movement()
    {
        //Dont move the player if they are dead
        if (!dead)
        {
            //Stop from sliding after movement stops
            if (horizontal == 0.0f && vertical == 0.0f && onGround)
            {
                // High drag on the ground with no input stops sliding; it is cleared as soon as
                // there is input or the player is airborne.
                rb.drag = 10.0f;
            }
            else
            {
                rb.drag = 0.0f;
            }

            //The transform in the camera
            Transform cameraTransform = cam.transform;

            //The forward direction of the camera
            Vector3 camForward = cameraTransform.TransformDirection(Vector3.forward);
            //Don't take y component
            camForward.y = 0.0f;
            camForward = camForward.normalized;
            //The right e direction of the camera
            Vector3 camRight = new Vector3(camForward.z, 0.0f, -camForward.x);

            //Calculate the input vector, this is the input times the camera directions
            inputVec = horizontal * camRight + vertical * camForward;

            //If player is holding 2 directions of movement, keep the magnitude 1
            if (inputVec.magnitude > 1)
            {
                inputVec.Normalize();
            }

            //Rotate the player towards the input vector
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(camForward), Time.deltaTime * rotationSpeed);

            //Keep the rb velocty at zero if doing an action
            if (onGround && !anim.GetBool("dashing"))
            {
                rb.velocity = inputVec * runSpeed;
            }
        }
    }
    private void CheckInspect()
    {
        if (inspect)
        {
            RaycastHit hitInfo;
            // Same layer-8 exclusion as the throw aim, so inspecting looks past that layer.
            int layerMask = 1 << 8;
            layerMask = ~layerMask;

            if (Physics.Raycast(cam.transform.position,cam.transform.forward, out hitInfo, Mathf.Infinity, layerMask))
            {
                if(hitInfo.transform.gameObject.tag == "Enemy")
                {
                    hitInfo.transform.gameObject.GetComponent<EnemyController>().Inspect();
                    uiManager.UpdateInspectDisplay(hitInfo.transform.gameObject.GetComponent<EnemyController>().nameString);
                }else if(hitInfo.transform.gameObject.tag == "NPC")
                {
                    hitInfo.transform.gameObject.GetComponent<NPCController>().Inspect();
                    uiManager.UpdateInspectDisplay(hitInfo.transform.gameObject.GetComponent<NPCController>().description);
                }
                else
                {

                    // Any other hit clears the inspect text; a miss leaves the old text in place.
                    uiManager.UpdateInspectDisplay(string.Empty);
                }
            }
        }
    }


    //Check if player is on the ground
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.tag.Equals("Ground"))
        {
            onGround = true;
        }
    }


    //Make sure its not still touching the ground, but another object before setting it to false
    private void OnCollisionExit(Collision collision)
    {
        // Leaving one ground collider does not mean airborne, so the capsule is re-checked before
        // onGround is cleared.
        if (collision.collider.gameObject.tag.Equals("Ground"))
        {
            bool stillTouchingGround = false;
            Collider[] hitColliders;

            CapsuleCollider col = gameObject.GetComponent<CapsuleCollider>();
            Vector3 point = col.transform.TransformPoint(col.center);

            Vector3 point0 = new Vector3(point.x, point.y + (col.height / 2 - col.radius), point.z);
            // The lower end extends 0.1 further down so ground just under the feet still counts.
            Vector3 point1 = new Vector3(point.x, point.y - (col.height / 2 - col.radius + .1f), point.z);

            hitColliders = Physics.OverlapCapsule(point0, point1, col.radius);

            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.gameObject.tag == "Ground")
                {
                    stillTouchingGround = true;
                }
            }

            if (!stillTouchingGround)
            {
                onGround = false;
            }
        }
    }

    private void UpdateAnimator()
    {
        if (!dead)
        {
            //Send correct player inputs to the animator
            anim.SetFloat("Horizontal", horizontal);
            anim.SetFloat("Vertical", vertical);
            anim.SetBool("onGround", onGround);

            //Jump
            if (jump && onGround)
            {
                // onGround is cleared right away, so a second press before landing can't jump
                // again.
                StartCoroutine(_Jump());
            }

            //Dash
            if (dash)
            {
                // Dash has no ground check or cooldown; each press adds inputVec × dashSpeed, and
                // with no input it adds nothing.
                StartCoroutine(_Dash());
            }
        }
    }

    //Jump in the air
    public IEnumerator _Jump()
    {
        onGround = false;
        rb.velocity += jumpSpeed * Vector3.up;
        yield return null;
    }

    //Dash in the direction of the player
    public IEnumerator _Dash()
    {
        anim.SetBool("dashing", true);
        rb.velocity += inputVec * dashSpeed;
        yield return new WaitForSeconds(dashTime);
        anim.SetBool("dashing", false);
        yield return null;

    }

    public void Hit(Collider hitbox, string type)
    {
    }

    //Player recieves damage/knockback or dies
    public void GetHit(float damage)
    {
        health -= damage;
        uiManager.UpdateHealth();

        //React to taking damage
        StartCoroutine(_HitReaction());

        // Health can go below zero; a player who is already dead does not die again.
        if (health <= 0 && !dead)
        {
            Die();
        }
    }
    //Initialize the skill descriptions
    private void InitSkillDesc()
    {
        foreach (PlayerAttacksBase PAB in NAbasicAttacks)
        {
            PAB.Start();
        }
        foreach (PlayerAttacksBase PAB in NAspecialAttacks)
        {
            PAB.Start();
        }
        foreach (PlayerAttacksBase PAB in NAdefenseUtilities)
        {
            PAB.Start();
        }
        foreach (PlayerAttacksBase PAB in NAsupportUtilities)
        {
            PAB.Start();
        }
    }


    public IEnumerator _HitReaction()
    {
        anim.SetBool("hit", true);
        yield return new WaitForSeconds(.15f);
        anim.SetBool("hit", false);
    }

    public void Die()
    {
        //Play death animation
        dead = true;
        anim.SetBool("dead", true);
        StartCoroutine(_Died());
    }

    private IEnumerator _Died()
    {
        // Waits three seconds so the death animation can play before the game manager is told.
        yield return new WaitForSeconds(3);
        GameManager.gmSingle.PlayerDeath();
    }
}
