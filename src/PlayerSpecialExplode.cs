/*
 * Deals area damage around the player. Fire5 drives the specialExplode flag, and Explode spawns
 * the explosion effect at the player and damages every non-trigger Enemy collider within the
 * ExplodeHitBox sphere.
 */
using UnityEngine;
public class PlayerSpecialExplode : PlayerAttacksBase
{

    private bool attack;
    public float damage;
    private SphereCollider hitSphere;

    public ParticleSystem explosionFX;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        nameString = "Explode";
        description = "Damages enemies around the player";

        //Instatiate hitboxes
        hitSphere = GameObject.Find("ExplodeHitBox").GetComponent<SphereCollider>();
    }


    public override void Inputs()
    {
        attack = Input.GetButtonDown("Fire5");
    }

    public override void UpdateAnimator()
    {
        // The flag is written every frame, so it is true only on the frame of the press.
        if (attack)
        {
            anim.SetBool("specialExplode", true);
        }
        else
        {
            anim.SetBool("specialExplode", false);
        }

    }

    public void Explode()
    {
        ParticleSystem particles = Instantiate(explosionFX, PlayerController.pcSingle.transform.position, Quaternion.identity);
        // The spawned explosion is removed after its main duration.
        Destroy(particles.gameObject, explosionFX.main.duration);

        // The raw radius field is used, so scaling the hitbox object does not widen the damage
        // area. Each matching collider takes damage once per call.
        Collider[] hitColliders = Physics.OverlapSphere(hitSphere.transform.position, hitSphere.radius);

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
