using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player projectile that moves in direction each frame, damages enemies it hits and removes itself
/// after about 10 seconds.
/// </summary>
public class BasicProjectile : MonoBehaviour
{
    public float damage;
    public Vector3 direction = Vector3.zero;
    public float speed = 1000f;
    private Rigidbody rb;
    public ParticleSystem explosion;
    private float duration;
    
    
    
    
    
    
    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is in units per second, the same at any frame rate.
        rb.velocity = direction * speed;
        
        if(duration > 10)
        {
            Destroy(this.gameObject);
        }
        else
        {
            duration += Time.deltaTime;
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.gameObject.tag == "Enemy")
        {
            collision.collider.gameObject.GetComponent<EnemyController>().GetHit(damage);
        }
        // Explodes on any collision, not only with enemies.
        StartCoroutine(_Explode());
    }

    public IEnumerator _Explode()
    {
        // The collider is turned off, so the projectile hits and explodes only once.
        GetComponent<Collider>().enabled = false;
        ParticleSystem expl = Instantiate(explosion, this.gameObject.transform.position, Quaternion.identity);
        
        // The particle object lives as long as its start lifetime, read at time 0.
        Destroy(expl.gameObject, expl.main.startLifetime.Evaluate(0));
        // The projectile stays until the explosion's duration has passed.
        yield return new WaitForSeconds(explosion.main.duration);
        Destroy(this.gameObject);
        
        yield return null;
    }
}
