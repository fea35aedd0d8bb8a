/*
 * Moves an enemy in lunges toward the player. It always faces a point one unit above the player.
 * Every cooldownTime seconds it adds a velocity burst toward that point; between bursts it turns
 * steadily redder and drifts upward.
 */
using UnityEngine;

public class EnemyMovementDart : EnemyMovementBasic
{
    float timer;
    public float cooldownTime = 5;
    private Color colorDefault;
    
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        nameString = "Dart";
        difficulty = 2;
        timer = cooldownTime;
        speed = 5000;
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
        if(timer < 0)
        {
            // At 60 fps the burst adds about 5000 / 60 ≈ 83 units per second, which drag 5 soon
            // damps. The tint is reset at the same moment.
            rb.velocity += (target.transform.position+offset - transform.position).normalized * Time.deltaTime * speed;
            timer = cooldownTime;
            GetComponent<Renderer>().material.color = colorDefault;
        }
        else
        {
            
            timer -= Time.deltaTime;
            // Adds 1/cooldownTime of red per second, so full red is added by the time the lunge
            // fires.
            GetComponent<Renderer>().material.color += Color.red*Time.deltaTime/cooldownTime;
            rb.velocity += Vector3.up * Time.deltaTime;
            
        }
        
        
        
    
        
    }
}
