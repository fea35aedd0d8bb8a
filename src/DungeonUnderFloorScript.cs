/*
 * Catches whatever falls below the dungeon floor. An enemy takes damage equal to its maxHealth.
 * The player is moved to a random point above one room's floor in cluster.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonUnderFloorScript : MonoBehaviour
{
    public List<Generator.Room> cluster;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            other.gameObject.GetComponent<EnemyController>().GetHit(other.gameObject.GetComponent<EnemyController>().maxHealth);
            
        }

        if (other.gameObject.tag == "Player")
        {
            
            int randomFloor = Random.Range(0, cluster.Count);
            // The point is offset by up to half the floor's localScale on x and z, and set 3 units
            // above the floor's centre.
            Vector3 randomPosition = cluster[randomFloor].floor.transform.position + (new Vector3(Random.Range(-1*cluster[randomFloor].floor.transform.localScale.x/2, cluster[randomFloor].floor.transform.localScale.x/2), 3, Random.Range(-1 * cluster[randomFloor].floor.transform.localScale.z / 2, cluster[randomFloor].floor.transform.localScale.z / 2)));
            
            PlayerController.pcSingle.gameObject.transform.position = randomPosition;
        }

    }
}
