/*
 * Gives a timed shield bubble on Fire2. cooldownTime works as a meter: it climbs while the button
 * is held, drains while it is released, and a new press starts the shield only at zero. ShieldUp
 * spawns the bubble, makes the player capsule a trigger and locks its height, and ShieldDown
 * undoes these. The third icon shows white when ready, gray while charged and black at the limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUtilityShield : PlayerAttacksBase
{

    private bool shieldStart, shieldHold;
    public GameObject shield;
    public float maxTime = 5f;
    public float cooldownTime;

    private Vector3 point;
    private GameObject shieldInstance;

    public override void Start()
    {
        base.Start();
        nameString = "Shield";
        description = "Repels attacks in a sphere around you";
        //Get the shields position
        point = PlayerController.pcSingle.gameObject.transform.position + new Vector3(0,1,0);
    }

    public override void Inputs()
    {
        shieldStart = Input.GetButtonDown("Fire2");
        shieldHold = Input.GetButton("Fire2");
    }

    public override void UpdateAnimator()
    {
        if (shieldStart && cooldownTime <= 0)
        {
            anim.SetBool("shieldStart", true);
            anim.SetBool("shieldHold", true);
            // Clears any small negative left by the drain, so -0.01 becomes 0.
            cooldownTime = 0;
        }
        else if (!shieldStart)
        {
            anim.SetBool("shieldStart", false);

        }

        if (!shieldHold)
        {
            anim.SetBool("shieldHold", false);
            ShieldDown();
        }
        else if (cooldownTime <= maxTime)
        {
            // Holding for 3 s builds the meter to 3, which then takes 3 s of release to drain back
            // to 0.
            cooldownTime += Time.deltaTime;
            if (shieldInstance != null)
            {
                //Sheild will move with player
                shieldInstance.transform.SetPositionAndRotation(PlayerController.pcSingle.gameObject.transform.position + new Vector3(0,1,0), Quaternion.identity);
            }
        }
        if(!shieldHold && !shieldStart && cooldownTime > 0)
        {
            cooldownTime -= Time.deltaTime;
        }


        if(cooldownTime <= 0)
        {
            PlayerController.pcSingle.uiManager.ability3.color = Color.white;
        }else if (cooldownTime >= maxTime)
        {
            anim.SetBool("shieldHold", false);
            PlayerController.pcSingle.uiManager.ability3.color = Color.black;
        }
        else
        {
            PlayerController.pcSingle.uiManager.ability3.color = Color.gray;
        }
        
    }

    public void ShieldUp()
    {
        shieldInstance = Instantiate(shield, point, Quaternion.identity);
        PlayerController.pcSingle.gameObject.GetComponent<CapsuleCollider>().isTrigger = true;
        PlayerController.pcSingle.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
    }

    public void ShieldDown()
    {
        Destroy(shieldInstance);
        PlayerController.pcSingle.gameObject.GetComponent<CapsuleCollider>().isTrigger = false;
        PlayerController.pcSingle.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // This assignment replaces the previous one, so the body ends with only its rotation
        // frozen.
        PlayerController.pcSingle.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
    }
}
