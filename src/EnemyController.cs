/*
 * Holds an enemy's health and name UI and runs its hit and death effects. Start fills health and,
 * after a short wait, builds the display name from the attack and movement components. GetHit
 * lowers health, updates the bar and plays a burst. On the fatal hit it reports the death to
 * GameManager and removes the object once the death effect has played.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyController : MonoBehaviour
{
    public float maxHealth;
    private float health;
    public float baseDamage;
    public string nameString;
    public Image healthbar;
    public Text nameUI;
    public float inspectDuration = 10;
    
    public EnemyMovementBasic movement;
    public EnemyAttackBasic attack;

    [Header("FX")]
    public ParticleSystem deathEffect;
    public ParticleSystem onTouchFX;
    public ParticleSystem AOEDamageFX;
    public ParticleSystem bulletFX;
    
    
    
    

    
    // Start is called before the first frame update
    void Start()
    {
        health = maxHealth;
        
        StartCoroutine(_UpdateName());
        nameUI.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public IEnumerator _UpdateName()
    {
        // The wait lets the attack and movement Start methods set their nameString first. For
        // example, "Shoot" and "Dart" in front of a base name give "Shoot Dart " plus that name.
        // This runs only once, from Start.
        yield return new WaitForSeconds(0.2f);
        nameString = attack.nameString + " " + movement.nameString + " "+nameString;
        nameUI.text = nameString;
    }
    public void GetHit(float damage)
    {
        // For example, health 10 and a hit of 15 leave -5. The bar keeps its last fill, and since
        // -5 + 15 > 0 this hit starts _Die.
        health -= damage;
        
        if(health > 0)
        {
            healthbar.fillAmount = health / maxHealth;
        }
        
        StartCoroutine(_HitReaction());
        
        // Only the hit that takes health to 0 or below starts _Die, so EnemyDead is called once.
        if(health <= 0 && health + damage > 0)
        {
            StartCoroutine(_Die());
        }
    }

    public void Inspect()
    {
        StartCoroutine(_ShowUIName());
        
    }
     public IEnumerator _ShowUIName()
    {
        nameUI.gameObject.SetActive(true);
        // Each Inspect starts its own timer, so an earlier timer can hide the name before a later
        // one ends.
        yield return new WaitForSeconds(inspectDuration);
        nameUI.gameObject.SetActive(false);
    }

    public IEnumerator _HitReaction()
    {
        // Plays deathEffect as a small burst on every hit, including the fatal one.
        ParticleSystem deathFX = Instantiate(deathEffect, this.gameObject.transform.position, Quaternion.identity);
        
        Destroy(deathFX.gameObject, deathFX.main.startLifetime.Evaluate(0));
        
        yield return null;
    }
    
    public IEnumerator _Die()
    {
        // The death is reported first. The object then stays until the death effect's duration has
        // passed, so the effect can play.
        GameManager.gmSingle.EnemyDead(this);
        ParticleSystem deathFX = Instantiate(deathEffect, this.gameObject.transform.position, Quaternion.identity);
        Destroy(deathFX.gameObject, deathFX.main.startLifetime.Evaluate(0));
        yield return new WaitForSeconds(deathFX.main.duration);
        Destroy(this.gameObject);
        yield return null;
    }
}
