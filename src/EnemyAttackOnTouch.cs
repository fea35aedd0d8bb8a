/*
 * Makes an enemy hurt the player on contact. Start adds an enlarged trigger box and spawns
 * onTouchFX shaped to the enemy's mesh. The player takes damage each time it enters that trigger.
 */
using UnityEngine;

public class EnemyAttackOnTouch : EnemyAttackBasic
{
    Vector3 trigOffset = new Vector3(0.2f,0.2f,0.2f);
    BoxCollider trig;
    public ParticleSystem effect;
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        nameString = "Touch";
        difficulty = 1;
        trig = gameObject.AddComponent<BoxCollider>();
        trig.isTrigger = true;
       
        // Grows the box 0.2 on each axis so the trigger reaches just past the enemy's body.
        trig.size = trig.size + trigOffset;




        ParticleSystem particles = enemyController.onTouchFX;
        var shape = particles.shape;
        
        
        Mesh mesh = gameObject.GetComponent<MeshFilter>().mesh;
        shape.mesh = mesh;

        Instantiate(particles, gameObject.transform);
        
        

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {

            PlayerController.pcSingle.GetHit(damage * damageModifier);
            
        }
    }
}
