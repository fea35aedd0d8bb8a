/*
 * Base for enemy movement. Start caches the Rigidbody and targets the player through the shared
 * PlayerController. Subclasses override Move and add offset to aim one unit above the target.
 */
using UnityEngine;

public class EnemyMovementBasic : MonoBehaviour
{
    public GameObject target;
    public float speed = 40;
    protected Rigidbody rb;
    protected Vector3 offset = new Vector3(0,1,0);
    public string nameString;
    public int difficulty;
    // Start is called before the first frame update
    protected virtual void Start()
    {
        rb = GetComponent<Rigidbody>();
        target = PlayerController.pcSingle.gameObject;
        


        
    }
    public virtual void Move()
    {
       


   
    }
    
}
