/*
 * Gives an enemy an area attack. Every cooldown seconds it spawns the enemy's AOEDamageFX as a
 * child and adds DamagingParticles carrying the scaled damage. The effect is destroyed after its
 * start lifetime.
 */
using UnityEngine;

public class EnemyAttackAOE : EnemyAttackBasic
{
    public float cooldown= 5;
    float timer;
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        nameString = "Area";
        difficulty = 2;
        // The first burst comes a full cooldown after spawning.
        timer = cooldown;
        
    }

    // Update is called once per frame
    void Update()
    {
        if (timer <= 0)
        {
            timer = cooldown;
            ParticleSystem AOEFX  = Instantiate(enemyController.AOEDamageFX, gameObject.transform.position, enemyController.AOEDamageFX.transform.rotation, gameObject.transform);
            DamagingParticles par= AOEFX.gameObject.AddComponent<DamagingParticles>();
            // For example, base damage 10 with damageModifier 1.5 gives 15 per hit.
            par.damage = damage*damageModifier;
            Destroy(AOEFX.gameObject, AOEFX.main.startLifetime.Evaluate(0));
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
