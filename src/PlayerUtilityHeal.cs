/*
 * Heals over time once enough kills are stored. A Fire4 press with currentKills at or above
 * killsNeeded clears the count and starts a coroutine that tops up health in steps. Otherwise it
 * shows how many kills remain, and the fourth ability icon stays grey until the count is reached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUtilityHeal : PlayerAttacksBase
{

    private bool heal;
    public int currentKills, killsNeeded = 10;

    public override void Start()
    {
        base.Start();
        nameString = "Heal";
        description = "Heals over time ,charges from kills";
    }

    public override void Inputs()
    {
        heal = Input.GetButtonDown("Fire4");
    }

    public override void UpdateAnimator()
    {
        if (heal)
        {
            if(currentKills >= killsNeeded)
                Heal();
            else
            {
                    // With killsNeeded 10 and 7 kills, the message reads "3 more kills needed".
                    PlayerController.pcSingle.uiManager.UpdateInspectDisplay((killsNeeded - currentKills) + " more kills needed");
            }
        }
        if (currentKills < killsNeeded)
        {
            PlayerController.pcSingle.uiManager.ability4.color = Color.gray;
        }
        else
        {
            PlayerController.pcSingle.uiManager.ability4.color = Color.white;
        }
    }

    private void Heal()
    {
        // Clearing the count first means the next heal again needs killsNeeded new kills.
        currentKills = 0;
        StartCoroutine(_Heal());
    }

    private IEnumerator _Heal()
    {
        // Adds a tenth of max every 0.2 s until full, e.g. 35 climbs to 100; the last step stops
        // at max.
        while (PlayerController.pcSingle.health < PlayerController.pcSingle.maxHealth)
        {
            PlayerController.pcSingle.health = Mathf.Min(PlayerController.pcSingle.health + PlayerController.pcSingle.maxHealth / 10f, PlayerController.pcSingle.maxHealth);
            PlayerController.pcSingle.uiManager.UpdateHealth();
            yield return new WaitForSeconds(.2f);
        }
    }

}
