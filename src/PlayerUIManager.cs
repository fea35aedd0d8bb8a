/*
 * Draws the player's HUD: a health bar fill, four ability icons and an inspect text. UpdateHealth
 * reads health from the shared PlayerController. UpdateAbility(slot) shows the icon of the first
 * enabled ability in that slot's list. Nothing here polls, so callers must invoke these methods
 * after the values change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIManager : MonoBehaviour
{
    public Image health;
    public Image ability1;
    public Image ability2;
    public Image ability3;
    public Image ability4;
    public Text inspectDisplay;
    // Start is called before the first frame update
    private void Start()
    {
        // Icons start hidden and appear once UpdateAbility finds an enabled ability for their
        // slot.
        ability1.gameObject.SetActive(false);
        ability2.gameObject.SetActive(false);
        ability3.gameObject.SetActive(false);
        ability4.gameObject.SetActive(false);
    }

    public void UpdateHealth()
    {
        health.fillAmount = PlayerController.pcSingle.health / PlayerController.pcSingle.maxHealth;
    }
    public void UpdateAbility(int slot)
    {
        // Slots 1 to 4 map to the basic, special, defense and support lists. Any other number
        // changes nothing. A slot with no enabled ability keeps its current icon and visibility.
        switch (slot)
        {
            case 1:
                foreach (PlayerAttacksBase ability in PlayerController.pcSingle.basicAttacks)
                {
                    if (ability.enabled)
                    {
                        ability1.gameObject.SetActive(true);
                        ability1.gameObject.GetComponent<Image>().sprite = ability.UIsprite;
                        // This break leaves only the foreach, so later enabled abilities in the
                        // same list are not shown.
                        break;
                    }
                }
                break;
            case 2:
                foreach (PlayerAttacksBase ability in PlayerController.pcSingle.specialAttacks)
                {
                    if (ability.enabled)
                    {

                        ability2.gameObject.SetActive(true);
                        ability2.gameObject.GetComponent<Image>().sprite = ability.UIsprite;
                        break;
                    }
                }
                break;
            case 3:
                foreach (PlayerAttacksBase ability in PlayerController.pcSingle.defenseUtilities)
                {
                    if (ability.enabled)
                    {
                        ability3.gameObject.SetActive(true);
                        ability3.gameObject.GetComponent<Image>().sprite = ability.UIsprite;
                        break;
                    }
                }
                break;
            case 4:
                
                foreach (PlayerAttacksBase ability in PlayerController.pcSingle.supportUtilities)
                {
                    if (ability.enabled)
                    {
                        ability4.gameObject.SetActive(true);
                        ability4.gameObject.GetComponent<Image>().sprite = ability.UIsprite;
                        break;
                    }
                }
                break;

        }
    }
    public void UpdateInspectDisplay(string text)
    {
        inspectDisplay.text = text;
    }

}
