/*
 * Launches a damaging particle wave. Fire5 drives the specialWave flag, and Wave spawns the effect
 * at the player facing the player's way, attaches DamagingParticles with this damage and schedules
 * its removal.
 */
using UnityEngine;

public class PlayerSpecialWave : PlayerAttacksBase
{
    private bool attack;
    public float damage;

    public ParticleSystem wave;
    // Start is called before the first frame update
    
    public override void Start()
    {
        base.Start();
        nameString = "Wave";
        description = "Sends forward a wave of particles that damages enemies";
    }

    public override void Inputs()
    {
        attack = Input.GetButtonDown("Fire5");
    }

    public override void UpdateAnimator()
    {

        if (attack)
        {
            anim.SetBool("specialWave", true);
        }
        else
        {
            anim.SetBool("specialWave", false);
        }
    }

    public void Wave()
    {
        ParticleSystem particles = Instantiate(wave, PlayerController.pcSingle.transform.position, PlayerController.pcSingle.transform.rotation);

        DamagingParticles dp = particles.gameObject.AddComponent<DamagingParticles>();
        dp.damage = damage;

        // The lifetime is the start-lifetime curve read at time 0; for example, a constant 2 s
        // start lifetime removes the wave after 2 s.
        Destroy(particles.gameObject, wave.main.startLifetime.Evaluate(0f));
    }

}
