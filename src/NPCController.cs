using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a name above an NPC and writes random dialogue lines to the chat box while the player is
/// inside its trigger.
/// </summary>
public class NPCController : MonoBehaviour
{
    public Text nameUI;
    public string nameString;
    public string description;
    public Text chatBox;
    public List<string> dialogue;
    public bool playerInRange;
    public float inspectDuration = 10;
    public float chatDuration = 10;

    // Start is called before the first frame update
    void Start()
    {
        nameUI.text = nameString;
        playerInRange = false;
    }

    // Update is called once per frame
    void Update()
    {
        Chat();
    }

    public void Inspect()
    {
        StartCoroutine(_ShowUIName());
    }
    public IEnumerator _ShowUIName()
    {
        nameUI.gameObject.SetActive(true);
        yield return new WaitForSeconds(inspectDuration);
        nameUI.gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the player sets or clears the flag.
        if (other.gameObject.tag == "Player")
        {
            playerInRange = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerInRange = false;
        }
    }

    public void Chat()
    {
        if (playerInRange && Input.GetButtonDown("Action"))
        {
            chatBox.text = dialogue[Random.Range(0, dialogue.Count)];
            StartCoroutine(_Chat());
        }
    }
    /// <summary>
    /// Clears the chat after chatDuration; Chat starts it when it writes a line.
    /// </summary>
    public IEnumerator _Chat()
    {
        yield return new WaitForSeconds(chatDuration);
        chatBox.text = "";
    }
}
