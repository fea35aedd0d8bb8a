/*
 * While the player is in range of this object's NPCController, each of the four action buttons
 * buys the next unbought skill for the matching slot on the PlayerController singleton. A purchase
 * moves the first entry of that slot's not-yet-bought list into its owned list, refreshes the
 * slot's ability display, shows the skill's name and description in the inspect display, counts
 * the sale in GameManager's "AbilitiesBought" and takes skillPointsCost from the player's points.
 * Buttons pressed in the same frame are each handled in order 1 to 4.
 */
using UnityEngine;

public class SkillBuyer : MonoBehaviour {

    /// <summary>
    /// Skill points the player must hold to buy, taken at each sale; with the default 100, holding
    /// 60 points fails and holding 100 succeeds.
    /// </summary>
    public int skillPointsCost = 100;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The NPCController on this same object is looked up every frame, and its playerInRange
        // gates all four buttons.
        if (this.gameObject.GetComponent<NPCController>().playerInRange)
        {
            if (Input.GetButtonDown("Action1"))
            {
                BuySkill(1);
            }
            if (Input.GetButtonDown("Action2"))
            {
                BuySkill(2);
            }
            if (Input.GetButtonDown("Action3"))
            {
                BuySkill(3);
            }
            if (Input.GetButtonDown("Action4"))
            {
                BuySkill(4);
            }
        }
	}

    /// <summary>
    /// slot 1 to 4 picks the skill category; any other value passes the point check but matches no
    /// case and does nothing.
    /// </summary>
    public void BuySkill(int slot)
    {
        // Compares by subtraction: with cost 100, 60 points gives -40 and falls to the shortfall
        // message, while 100 points gives 0 and proceeds.
        if ((PlayerController.pcSingle.skillPoints - skillPointsCost) >= 0)
        {
            switch (slot)
            {
                case 1:
                    if (PlayerController.pcSingle.NAbasicAttacks.Count != 0)
                    {
                        // Entry 0 is read before RemoveAt(0), since removal shifts the list and
                        // index 0 would then name the next unbought skill.
                        PlayerController.pcSingle.basicAttacks.Add(PlayerController.pcSingle.NAbasicAttacks[0]);
                        PlayerController.pcSingle.uiManager.UpdateAbility(1);
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay(PlayerController.pcSingle.NAbasicAttacks[0].nameString + ":" + PlayerController.pcSingle.NAbasicAttacks[0].description);
                        PlayerController.pcSingle.NAbasicAttacks.RemoveAt(0);
                        GameManager.gmSingle.killStats["AbilitiesBought"]++;
                        PlayerController.pcSingle.skillPoints -= skillPointsCost;
                        
                    }
                    else
                    {
                        // Reached when every unbought skill for this slot has already been moved
                        // to the owned list.
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay("No more skills to buy");
                    }
                    break;
                case 2:
                    if (PlayerController.pcSingle.NAspecialAttacks.Count != 0)
                    {
                        PlayerController.pcSingle.specialAttacks.Add(PlayerController.pcSingle.NAspecialAttacks[0]);
                        // Slots 2 to 4 also set the bought skill's enabled flag before it leaves
                        // the unbought list.
                        PlayerController.pcSingle.NAspecialAttacks[0].enabled = true;
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay(PlayerController.pcSingle.NAspecialAttacks[0].nameString + ":" + PlayerController.pcSingle.NAspecialAttacks[0].description);
                        PlayerController.pcSingle.NAspecialAttacks.RemoveAt(0);
                        GameManager.gmSingle.killStats["AbilitiesBought"]++;
                        PlayerController.pcSingle.skillPoints -= skillPointsCost;
                        PlayerController.pcSingle.uiManager.UpdateAbility(2);
                    }
                    else
                    {
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay("No more skills to buy");
                    }
                    break;
                case 3:
                    if (PlayerController.pcSingle.NAdefenseUtilities.Count != 0)
                    {
                        PlayerController.pcSingle.defenseUtilities.Add(PlayerController.pcSingle.NAdefenseUtilities[0]);
                        PlayerController.pcSingle.NAdefenseUtilities[0].enabled = true;
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay(PlayerController.pcSingle.NAdefenseUtilities[0].nameString + ":" + PlayerController.pcSingle.NAdefenseUtilities[0].description);
                        PlayerController.pcSingle.NAdefenseUtilities.RemoveAt(0);
                        GameManager.gmSingle.killStats["AbilitiesBought"]++;
                        PlayerController.pcSingle.skillPoints -= skillPointsCost;
                        PlayerController.pcSingle.uiManager.UpdateAbility(3);
                    }
                    else
                    {
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay("No more skills to buy");
                    }
                    break;
                case 4:
                    if (PlayerController.pcSingle.NAsupportUtilities.Count != 0)
                    {
                        PlayerController.pcSingle.supportUtilities.Add(PlayerController.pcSingle.NAsupportUtilities[0]);
                        PlayerController.pcSingle.NAsupportUtilities[0].enabled = true;
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay(PlayerController.pcSingle.NAsupportUtilities[0].nameString + ":" + PlayerController.pcSingle.NAsupportUtilities[0].description);
                        PlayerController.pcSingle.NAsupportUtilities.RemoveAt(0);
                        GameManager.gmSingle.killStats["AbilitiesBought"]++;
                        PlayerController.pcSingle.skillPoints -= skillPointsCost;
                        PlayerController.pcSingle.uiManager.UpdateAbility(4);
                    }
                    else
                    {
                        PlayerController.pcSingle.uiManager.UpdateInspectDisplay("No more skills to buy");
                    }
                    break;
            }
        }
        else
        {
            // The shortfall is cost minus points, so 100 - 60 reports 40 more points.
            PlayerController.pcSingle.uiManager.UpdateInspectDisplay("You need " + (this.skillPointsCost - PlayerController.pcSingle.skillPoints) + " more skill points to buy a skill!");
        }
    }
}
