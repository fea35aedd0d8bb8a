/*
 * Sends the player to the scene named by destination when they enter this object's trigger
 * collider.
 */
using UnityEngine;

public class Teleporter : MonoBehaviour {

    public GameManager gm;
    public string destination;

    // Use this for initialization
    void Start () {
        gm = FindObjectOfType<GameManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            gm.ChangeScene(destination);
        }
    }
}
