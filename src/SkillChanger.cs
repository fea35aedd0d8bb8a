/*
 * While the player is in range of this object's NPCController, each action button cycles the
 * active skill in the matching slot of the PlayerController singleton. GetNextSkill finds the
 * first enabled skill in the slot's list and returns the name of the one after it, wrapping to the
 * start; ChangeSkill then disables every other enabled skill and enables the ones with that name.
 * Both calls run in that order within one button press, so the name is chosen from the state
 * before any flag changes. A slot with no enabled skill yields null, and ChangeSkill then changes
 * nothing.
 */
using UnityEngine;

public class SkillChanger : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // The same per-frame NPCController lookup gates the buttons, and each pressed button is
        // handled in order 1 to 4 within the frame.
        if (this.gameObject.GetComponent<NPCController>().playerInRange)
        {
            if (Input.GetButtonDown("Action1"))
            {
                ChangeSkill(1, GetNextSkill(1));
            }
            if (Input.GetButtonDown("Action2"))
            {
                ChangeSkill(2, GetNextSkill(2));
            }
            if (Input.GetButtonDown("Action3"))
            {
                ChangeSkill(3, GetNextSkill(3));
            }
            if (Input.GetButtonDown("Action4"))
            {
                ChangeSkill(4, GetNextSkill(4));
            }
        }
    }

    /// <summary>
    /// Returns the name of the skill after the first enabled one in the slot's list, or null for a
    /// slot outside 1 to 4.
    /// </summary>
    public string GetNextSkill(int slot)
    {
        switch (slot)
        {
            case 1:
                foreach (PlayerAttacksBase p in PlayerController.pcSingle.basicAttacks)
                {
                    // Only the first enabled skill in list order counts, because the return ends
                    // the loop there.
                    if (p.enabled)
                    {
                        // With [A, B, C] and B enabled, index 1 is not the last index (2), so C is
                        // returned; with C enabled, index 2 is last, so the name wraps to A. A
                        // list holding one enabled skill returns its own name.
                        if (PlayerController.pcSingle.basicAttacks.IndexOf(p) != (PlayerController.pcSingle.basicAttacks.Count - 1))
                        {
                            return (PlayerController.pcSingle.basicAttacks[PlayerController.pcSingle.basicAttacks.IndexOf(p) + 1].nameString);
                        }
                        else
                        {
                            return PlayerController.pcSingle.basicAttacks[0].nameString;
                        }
                        
                    }
                }
                // Reached only when the list is empty or nothing in it is enabled; the ability
                // display is refreshed and, after break, null is returned.
                PlayerController.pcSingle.uiManager.UpdateAbility(1);
                break;
            case 2:
                foreach (PlayerAttacksBase p in PlayerController.pcSingle.specialAttacks)
                {
                    if (p.enabled)
                    {
                        if (PlayerController.pcSingle.specialAttacks.IndexOf(p) != (PlayerController.pcSingle.specialAttacks.Count -1))
                        {
                            return PlayerController.pcSingle.specialAttacks[PlayerController.pcSingle.specialAttacks.IndexOf(p) + 1].nameString;
                        } else
                        {
                            return PlayerController.pcSingle.specialAttacks[0].nameString;
                        }
                        
                    }
                }
                PlayerController.pcSingle.uiManager.UpdateAbility(2);
                break;
            case 3:
                foreach (PlayerAttacksBase p in PlayerController.pcSingle.defenseUtilities)
                {
                    if (p.enabled)
                    {
                        if (PlayerController.pcSingle.defenseUtilities.IndexOf(p) != (PlayerController.pcSingle.defenseUtilities.Count - 1))
                        {
                            return PlayerController.pcSingle.defenseUtilities[PlayerController.pcSingle.defenseUtilities.IndexOf(p) + 1].nameString;
                        } else
                        {
                            return PlayerController.pcSingle.defenseUtilities[0].nameString;
                        }
                        
                    }
                }
                PlayerController.pcSingle.uiManager.UpdateAbility(3);
                break;
            case 4:
                foreach (PlayerAttacksBase p in PlayerController.pcSingle.supportUtilities)
                {
                    if (p.enabled)
                    {
                        if (PlayerController.pcSingle.supportUtilities.IndexOf(p) != (PlayerController.pcSingle.supportUtilities.Count - 1))
                        {
                            return PlayerController.pcSingle.supportUtilities[PlayerController.pcSingle.supportUtilities.IndexOf(p) + 1].nameString;
                        } else
                        {
                            return PlayerController.pcSingle.supportUtilities[0].nameString;
                        }
                        
                    }
                }
                PlayerController.pcSingle.uiManager.UpdateAbility(4);
                break;
        }
        // Reached after a break from any case, or when slot matches no case.
        return null;
    }

    /// <summary>
    /// Matches by nameString, so every skill in the slot sharing that name is enabled; a null name
    /// or a slot outside 1 to 4 changes nothing.
    /// </summary>
    public void ChangeSkill(int slot, string skillName)
    {
        if(skillName != null)
        {
            switch (slot)
            {
                case 1:
                    foreach (PlayerAttacksBase p in PlayerController.pcSingle.basicAttacks)
                    {
                        // Disables any enabled skill with a different name, so after the loop only
                        // skills named skillName remain enabled.
                        if (p.enabled && !skillName.Equals(p.nameString))
                        {
                            p.enabled = false;
                        }
                        if (skillName.Equals(p.nameString))
                        {
                            p.enabled = true;
                            // The inspect display shows the newly active skill as
                            // name:description.
                            PlayerController.pcSingle.uiManager.UpdateInspectDisplay(p.nameString + ":" + p.description);
                        }
                    }
                    // Refreshes the slot's ability display after every flag in the list has been
                    // set.
                    PlayerController.pcSingle.uiManager.UpdateAbility(1);
                    break;
                case 2:
                    foreach (PlayerAttacksBase p in PlayerController.pcSingle.specialAttacks)
                    {
                        if (p.enabled && !skillName.Equals(p.nameString))
                        {
                            p.enabled = false;
                        }
                        if (skillName.Equals(p.nameString))
                        {
                            p.enabled = true;
                            PlayerController.pcSingle.uiManager.UpdateInspectDisplay(p.nameString + ":" + p.description);
                        }
                    }
                    PlayerController.pcSingle.uiManager.UpdateAbility(2);
                    break;
                case 3:
                    foreach (PlayerAttacksBase p in PlayerController.pcSingle.defenseUtilities)
                    {
                        // Here the second test is an else-if; the outcome matches slots 1 and 2,
                        // since the first test already excludes a matching name.
                        if (p.enabled && !skillName.Equals(p.nameString))
                        {
                            p.enabled = false;
                        }
                        else if (skillName.Equals(p.nameString))
                        {
                            p.enabled = true;
                            PlayerController.pcSingle.uiManager.UpdateInspectDisplay(p.nameString + ":" + p.description);
                        }
                    }
                    PlayerController.pcSingle.uiManager.UpdateAbility(3);
                    break;
                case 4:
                    foreach (PlayerAttacksBase p in PlayerController.pcSingle.supportUtilities)
                    {
                        if (p.enabled && !skillName.Equals(p.nameString))
                        {
                            p.enabled = false;
                        }
                        else if (skillName.Equals(p.nameString))
                        {
                            p.enabled = true;
                            PlayerController.pcSingle.uiManager.UpdateInspectDisplay(p.nameString + ":" + p.description);
                        }
                    }
                    PlayerController.pcSingle.uiManager.UpdateAbility(4);
                    break;
            }
        }
    }
}
