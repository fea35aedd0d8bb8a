/*
 * Throws a projectile at whatever lies under the screen center. On a Fire1 press, UpdateAnimator
 * raycasts from the camera to fix an aim point and raises the throw flags. OnAnimatorIK leans the
 * active hand toward that point while attacking is set. ThrowAttack turns the chosen spawn toward
 * the point and launches a BasicProjectile with this damage.
 */
using UnityEngine;
public class PlayerAttackThrow : PlayerAttacksBase
{

    private bool attack1, attack2;
    public float damage;
    private Vector3 point;
    /// <summary>
    /// Changed only by SetAttacking and UnsetAttacking, and it chooses a hand IK weight of 0.2 or
    /// 0.
    /// </summary>
    private bool attacking;

    public Transform projSpawnRight;
    public Transform projSpawnLeft;
    public BasicProjectile proj;

    // Start is called before the first frame update

    public override void Start()
    {
        base.Start();
        nameString = "Throw";
        description = "Throws a projectile in the direction of the targeting reticle";
    }

    public override void Inputs()
    {
        attack1 = Input.GetButtonDown("Fire1");
        attack2 = Input.GetButtonDown("Fire1");
    }

    public override void Update()
    {
        base.Update();
    }

    public override void UpdateAnimator()
    {

        if (attack1)
        {
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0));
            RaycastHit hitInfo;
            // After inversion the mask covers every layer except layer 8, so every bit but 256 is
            // set.
            int layerMask = 1 << 8;
            layerMask = ~layerMask;
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, layerMask))
            {
                point = hitInfo.point;

            }
            else
            {
                // When nothing is hit, the aim point is 100 units along the ray, so the throw
                // still gets a direction.
                point = ray.origin + ray.direction * 100;

            }
            anim.SetBool("throwAttack1", true);
        }
        else if (anim.GetBool("throwAttack1"))
        {
            anim.SetBool("throwAttack1", false);
        }

        if (attack2)
        {
            anim.SetBool("throwAttack2", true);
        }
        else if (anim.GetBool("throwAttack2"))
        {
            anim.SetBool("throwAttack2", false);

        }
    }
    private void OnAnimatorIK(int layerIndex)
    {
        // Only states on animator layer 1 are checked; in any other state the IK settings are left
        // untouched.
        if (anim.GetCurrentAnimatorStateInfo(1).IsName("Throw Attack Right"))
        {
            anim.SetIKPosition(AvatarIKGoal.RightHand, point);
            if (attacking)
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.2f);
            }
            else
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(1).IsName("Throw Attack Left"))
        {
            anim.SetIKPosition(AvatarIKGoal.LeftHand, point);
            if (attacking)
            {
                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.2f);
            }
            else
            {
                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
            }
        }
    }
    public void ThrowAttack(string side)
    {
        Transform projectileSpawn;
        // Any value other than "left", including null, uses the right spawn.
        if(side == "left")
            projectileSpawn = projSpawnLeft;
        else
            projectileSpawn = projSpawnRight;

        // LookAt turns the spawn transform itself, so it stays aimed at the last point afterwards.
        projectileSpawn.LookAt(point);
        BasicProjectile newProj = Instantiate(proj, projectileSpawn.position, projectileSpawn.rotation);
        newProj.direction = projectileSpawn.forward;
        newProj.damage = damage;
    }

    public void SetAttacking()
    {
        attacking = true;
    }
    public void UnsetAttacking()
    {
        attacking = false;
    }
}
