/*
 * Bounces colliding enemies back from this object.
 */
using UnityEngine;

public class ShieldRepel : MonoBehaviour {

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.gameObject.tag == "Enemy")
        {
            // Reverses and doubles velocity: (3,0,0) becomes (-6,0,0).
            collision.collider.gameObject.GetComponent<Rigidbody>().velocity *= -2f;
        }
    }
}
