/*
 * Unlocks lore entries held by an NPC. Start pairs infoName with infoDesc into lockedInfo. The
 * first Action press while the player is in range unlocks every entry whose killStats counter has
 * reached inspectsToUnlock. Each unlocked entry is written into the NPC's dialogue, and
 * InfoUnlocked is counted once per entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfoKeeper : MonoBehaviour
{
    public List<string> infoName;
    public List<string> infoDesc;
    public int inspectsToUnlock;
    public Dictionary<string,string> lockedInfo = new Dictionary<string, string>();
    public Dictionary<string, string> unlockedInfo = new Dictionary<string, string>();
    private bool infoGiven;
    
    // Start is called before the first frame update
    void Start()
    {
        infoGiven = false;
        foreach (string i in infoName)
        {

            // Names and descriptions are paired by position. A repeated name makes Add throw.
            lockedInfo.Add(i, infoDesc[infoName.IndexOf(i)]);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
         if (gameObject.GetComponent<NPCController>().playerInRange && Input.GetButtonDown("Action") && infoGiven == false)
        {
            foreach (string key in lockedInfo.Keys)
            {
                // An entry's name doubles as its counter key in killStats; names without a counter
                // stay locked.
                if (GameManager.gmSingle.killStats.ContainsKey(key))
                {
                    if(GameManager.gmSingle.killStats[key] >= inspectsToUnlock)
                    {
                        UnlockInfo(key);
                    }
                }
            }
            gameObject.GetComponent<NPCController>().chatBox.text = "Thank you for your work. Talk to me again for info";
            // infoGiven is never cleared here, so this hand-in happens once per object.
            infoGiven = true;

            foreach (string info in unlockedInfo.Keys)
            {
                // Entry k of infoName goes to dialogue slot 2 + k, so dialogue needs two lines
                // ahead of the info lines.
                gameObject.GetComponent<NPCController>().dialogue[2 + infoName.IndexOf(info)] = info + ": " + unlockedInfo[info] ;
            }

        }
        
    }
    public void UnlockInfo(string info)
    {
        if (!unlockedInfo.ContainsKey(info))
        {
            unlockedInfo.Add(info, lockedInfo[info]);
            EvolutionManager.evoSingle.unlockedInfo.Add(info);
            // Feeds the counter that EvolutionManager uses to raise the info building stage.
            GameManager.gmSingle.killStats["InfoUnlocked"]++;

            
        }
    }
    
}
