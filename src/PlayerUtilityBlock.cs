/*
 * Raises a shield in front of the player while Fire2 is held. On each held frame, UpdateAnimator
 * places an aim point 5.5 units along the camera's center ray and keeps any shield instance there.
 * BlockUp spawns that instance, BlockDown destroys it, and OnAnimatorIK pulls both hands toward
 * the same point.
 */
using UnityEngine;

public class PlayerUtilityBlock : PlayerAttacksBase
{

    private bool blockStart, blockHold;
    public GameObject blockShield;
    private Vector3 point;
    public Transform rotationOrigin;

    private GameObject blockShieldInstance;

    private Ray ray;

    public override void Start()
    {
        base.Start();
        nameString = "Block";
        description = "Blocks attacks from player forward direction";
    }

    public override void Inputs()
    {
        blockStart = Input.GetButtonDown("Fire2");
        blockHold = Input.GetButton("Fire2");
    }

    public override void UpdateAnimator()
    {
        // A press also sets blockHold right away, so the hold state starts on the same frame as
        // the start state.
        if (blockStart)
        {
            anim.SetBool("blockStart", true);
            anim.SetBool("blockHold", true);

        }
        else if (!blockStart)
        {
            anim.SetBool("blockStart", false);

        }

        // BlockDown runs on every frame the button is up, not only on the frame of release.
        if (!blockHold)
        {
            anim.SetBool("blockHold", false);
            BlockDown();

        }
        else
        {
            ray = Camera.main.ViewportPointToRay(new Vector3(.5f, .5f, 0));
            point = ray.origin + ray.direction * 5.5f;
            if (blockShieldInstance != null)
            {
                // Facing from rotationOrigin toward the aim point keeps the shield's front turned
                // away from the player, as it was spawned.
                Vector3 dir = (point - rotationOrigin.position).normalized;
                blockShieldInstance.transform.SetPositionAndRotation(point, Quaternion.LookRotation(dir));
            }
        }
    }
    private void OnAnimatorIK(int layerIndex)
    {
        // Only the "Block Hold" state on animator layer 2 gets hand IK.
        if (anim.GetCurrentAnimatorStateInfo(2).IsName("Block Hold"))
        {
            anim.SetIKPosition(AvatarIKGoal.RightHand, point);
            anim.SetIKPosition(AvatarIKGoal.LeftHand, point);
            if (blockHold)
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.2f);
                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.2f);
            }
            else
            {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
                anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
            }
        }
    }

    public void BlockUp()
    {
        // Uses point and ray from the latest held frame; before the first held frame, both still
        // hold their default values.
        blockShieldInstance = Instantiate(blockShield, point, Quaternion.LookRotation(ray.direction));
    }

    public void BlockDown()
    {
        Destroy(blockShieldInstance);
    }
}
