/*
 * Gives the player a melee slash. Fire1 raises two animator flags, and SlashAttack damages
 * non-trigger colliders tagged Enemy inside the SlashHitBox volume. Start has to run before
 * SlashAttack, because it takes the animator through the base class and finds the hitbox by object
 * name.
 */
using UnityEngine;

public class PlayerAttackSlash : PlayerAttacksBase
{
    private bool attack1, attack2;
    public float damage;
    private Collider slashBox;
    //  Start is called before the first frame update

    public override void Start()
    {
        base.Start();
        nameString = "Slash";
        description = "Slashes at targets directly in front of the player";

        //Instatiate hitboxes
        slashBox = GameObject.Find("SlashHitBox").GetComponent<Collider>();

    }

    public override void Inputs()
    {
        // Both flags read the same Fire1 press, so they are true together, and only on that frame.
        attack1 = Input.GetButtonDown("Fire1");
        attack2 = Input.GetButtonDown("Fire1");
    }

    public override void UpdateAnimator()
    {
        // A press sets the bool, and the next frame without a press clears it. GetBool skips the
        // write when the bool is already false.
        if (attack1)
        {
            anim.SetBool("slashAttack1", true);
        }else if (anim.GetBool("slashAttack1"))
        {
            anim.SetBool("slashAttack1", false);
        }

        if (attack2)
        {
            anim.SetBool("slashAttack2", true);
        }else if (anim.GetBool("slashAttack2"))
        {
            anim.SetBool("slashAttack2", false);

        }       

    }

    public void SlashAttack()
    {
        // Physics.OverlapBox takes half extents, so the hitbox's local scale is halved; the box is
        // turned with the hitbox.
        Collider[] hitColliders = Physics.OverlapBox(slashBox.transform.position, slashBox.transform.localScale / 2, slashBox.transform.rotation);

        // Damage is counted per collider, so an enemy with two solid colliders inside the box is
        // hit twice.
        foreach (var hitCollider in hitColliders)
        {
            if (!hitCollider.isTrigger)
            {
                if (hitCollider.gameObject.tag == "Enemy")
                {
                    hitCollider.gameObject.GetComponent<EnemyController>().GetHit(damage);
                }
            }
        }
    }

}
