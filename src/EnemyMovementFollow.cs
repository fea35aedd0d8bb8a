using UnityEngine;

/// <summary>
/// Moves straight toward the player at a set speed each frame.
/// </summary>
public class EnemyMovementFollow : EnemyMovementBasic
{
    
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        difficulty = 1;
        nameString = "Follow";

    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }
    public override void Move()
    {
        transform.LookAt(target.transform.position + offset);
        // Replaces velocity each frame, and deltaTime makes the speed depend on frame rate: 40 ×
        // 0.0167 ≈ 0.67 units/s at 60 fps.
        rb.velocity = (target.transform.position + offset - transform.position).normalized * Time.deltaTime * speed;
        
       



    }
}
