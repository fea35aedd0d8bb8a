/*
 * Hurts what its particles hit. The player is hit through the shared PlayerController, which also
 * destroys this effect. Enemies are hit through their EnemyController.
 */
using UnityEngine;

public class DamagingParticles : MonoBehaviour
{

    public float damage;
    void OnParticleCollision(GameObject other)
    {
        if(other.tag == "Player")
        {

            PlayerController.pcSingle.GetHit(damage);
            Destroy(this.gameObject);}
        else if (other.tag =="Enemy")
        {
            other.GetComponent<EnemyController>().GetHit(damage);
        }
    }
}
