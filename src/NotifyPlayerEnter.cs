/*
 * Starts a battle for this floor's whole cluster when a collider tagged Player hits it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotifyPlayerEnter : MonoBehaviour
{
    public List<Generator.Room> cluster;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.tag == "Player")
        {
            GameManager.gmSingle.InitiateBattle(cluster);
        }
    }
}
