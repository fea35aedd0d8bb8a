/*
 * Heals from a limited stock of charges on a Fire4 press, and greys the fourth ability icon once
 * the stock is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUtilityFlask : PlayerAttacksBase
{

    private bool heal;
    public int flaskCharges = 5;
    public override void Start()
    {
        base.Start();
        nameString = "Flask";
        description = "Heals instantly , 5 charges, refils in town";

    }

    public override void Inputs()
    {
        heal = Input.GetButtonDown("Fire4");
    }

    public override void UpdateAnimator()
    {
        if (heal)
        {
            if (flaskCharges > 0)
                Heal();
            else
            {
                PlayerController.pcSingle.uiManager.UpdateInspectDisplay("No more flask charges, refil in town");
            }
        }
        // The icon color is set on every frame, not only after a use.
        if (flaskCharges == 0)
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
        flaskCharges--;
        // Below half health, half the maximum is added; otherwise health jumps to full. With max
        // 100, 30 becomes 80 and 60 becomes 100, so health never passes max.
        if(PlayerController.pcSingle.health < 0.5f * PlayerController.pcSingle.maxHealth)
            PlayerController.pcSingle.health += 0.5f * PlayerController.pcSingle.maxHealth;
        else
            PlayerController.pcSingle.health = PlayerController.pcSingle.maxHealth;

        PlayerController.pcSingle.uiManager.UpdateHealth();
    }
}
