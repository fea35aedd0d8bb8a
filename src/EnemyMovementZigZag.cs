/*
 * Moves an enemy in alternating diagonal lunges. After a random wait it turns 60 degrees off the
 * line to the player, right and left in turn, and adds a velocity burst along that heading.
 * Between bursts it reddens and drifts upward.
 */
using UnityEngine;

public class EnemyMovementZigZag : EnemyMovementBasic
{
    
    float timer;
    public float cooldownTime = 5;
    private Color colorDefault;
    bool left;
    
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        nameString = "ZigZag";
        difficulty = 3;
        left = true;
        // The first wait is 3 to 5 seconds; later waits are 2 to 5.
        timer = Random.Range(3f, 5f);
        speed = 1000;
        rb.drag = 5;
        colorDefault = GetComponent<Renderer>().material.color;
        
        
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }
    public override void Move()
    {
        transform.LookAt(target.transform.position + offset);
        if (timer < 0)
        {
            if (left)
            {
                // LookAt runs first each frame, so the 60-degree turn is always measured from the
                // direction of the player, not from the last heading.
                transform.Rotate(Vector3.up, 60);
                rb.velocity += transform.forward.normalized * Time.deltaTime * speed;
                left = false;

            }
            else
            {
                transform.Rotate(Vector3.up, -60);
                rb.velocity += transform.forward.normalized * Time.deltaTime * speed;
                left = true;
            }
            timer = Random.Range(2f, 5f);
            GetComponent<Renderer>().material.color = colorDefault;
            
        }
        else
        {
            
            timer -= Time.deltaTime;
            // Red builds at 1/cooldownTime per second even though the wait is random, so a
            // 2-second wait ends less red than a 5-second one.
            GetComponent<Renderer>().material.color += Color.red *Time.deltaTime/ cooldownTime;
            rb.velocity += Vector3.up* Time.deltaTime;
            
        }







    }
}
