/*
 * Gives an enemy a ranged attack. Every cooldown seconds it spawns the enemy's bulletFX as a
 * child, facing the way the enemy faces, and adds DamagingParticles with the scaled damage. The
 * effect is destroyed after its start lifetime.
 */
using UnityEngine;

public class EnemyAttackSingleProjectile : EnemyAttackBasic
{
    public float cooldown= 4;
    float timer;


    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        nameString = "Shoot";
        difficulty = 2;
        timer = cooldown;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer <= 0)
        {
            
            // The enemy's current rotation aims the shot, so it fires wherever the movement script
            // has turned it.
            Quaternion rot = gameObject.transform.rotation;
            timer = cooldown;
            ParticleSystem bulletFX = Instantiate(enemyController.bulletFX, gameObject.transform.position, rot, gameObject.transform);
            DamagingParticles par= bulletFX.gameObject.AddComponent<DamagingParticles>();
            par.damage = damage*damageModifier;
            
            Destroy(bulletFX.gameObject, bulletFX.main.startLifetime.Evaluate(0f));
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
