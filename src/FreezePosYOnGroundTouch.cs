/*
 * On first touching a Ground-tagged collider, this freezes the Rigidbody's Y position. It replaces
 * any other constraints, then removes this component so this happens once.
 */
using UnityEngine;

public class FreezePosYOnGroundTouch : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.tag == "Ground")
        {
            this.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
            Destroy(this);
        }
    }
}
