using UnityEngine;

/// <summary>
/// Base enemy attack; subclasses set name and difficulty and use damage times damageModifier.
/// </summary>
public class EnemyAttackBasic : MonoBehaviour
{
    public string nameString;
    public float damageModifier = 1f;
    protected float damage;
    public int difficulty;
    protected EnemyController enemyController;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        // Needs an EnemyController on the same object; damage is read once here, so later changes
        // to baseDamage are not picked up.
        enemyController = GetComponent<EnemyController>();
        damage = enemyController.baseDamage;
        

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
