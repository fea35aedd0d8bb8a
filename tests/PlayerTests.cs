// Jobs 11-26: the player's movement, inspect, health and skills, the Town's NPCs and the
// dungeon's under-floor catcher, each played through the start's scenes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    // Walks along the camera's right and forward, stops on release, jumps, lands, dashes, and
    // loses the ground on walking off the Town's edge.
    [Fact]
    public void Job11_PlayerWalksJumpsDashesAndFindsTheGround()
    {
        Play.Town();
        PlayerController pc = Play.Player;
        Play.Walk(1, 0, 1);
        Assert.InRange(pc.transform.position.x, 4.5f, 5.5f);
        Play.Walk(0, 1, 1);
        Engine.Run(0.5f);
        Assert.InRange(pc.transform.position.z, 4.5f, 5.5f);
        Assert.Equal(0, pc.rb.velocity.magnitude, 2);
        Play.Press("Jump");
        Assert.False(pc.onGround);
        Engine.Run(0.2f);
        Assert.True(pc.transform.position.y > 1);
        Engine.Run(1.5f);
        Assert.True(pc.onGround);
        Input.SetAxis("Horizontal", -1);
        Play.Press("Dash");
        Assert.Equal(-15, pc.rb.velocity.x, 1);
        Play.Walk(-1, 0, 13);
        Assert.False(pc.onGround);
        Assert.True(pc.transform.position.y < -1);
    }

    // Fire3 on an NPC shows its description and name, on an enemy its built name; on the ground it
    // clears the display.
    [Fact]
    public void Job12_InspectShowsWhatTheCameraLooksAt()
    {
        Play.Town();
        PlayerUIManager ui = Play.Player.uiManager;
        NPCController vendor = GameObject.Find("Vendor").GetComponent<NPCController>();
        Play.Walk(-1, 0, 1);
        Play.Press("Fire3");
        Assert.Equal(vendor.description, ui.inspectDisplay.text);
        Assert.True(vendor.nameUI.gameObject.activeSelf);
        Play.Walk(1, 0, 1);
        Play.Press("Fire3");
        Assert.Equal("", ui.inspectDisplay.text);
        EnemyController ec = Play.EnemyAhead(5);
        Engine.Run(0.3f);
        Play.Press("Fire3");
        Assert.EndsWith(" Slime", ec.nameString);
        Assert.Equal(ec.nameString, ui.inspectDisplay.text);
        Assert.True(ec.nameUI.gameObject.activeSelf);
    }

    // Damage lowers health and bar; at 0 the player dies and 3 s later stands in the Town, whole.
    [Fact]
    public void Job13_PlayerIsHitDiesAndWakesInTown()
    {
        Play.Dungeon(1);
        PlayerController pc = Play.Player;
        pc.GetHit(30);
        Assert.Equal(0.7f, pc.uiManager.health.fillAmount, 3);
        pc.GetHit(70);
        Assert.True(pc.dead);
        Engine.Run(2.9f);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Engine.Run(0.3f);
        Assert.Equal("Town", SceneManager.GetActiveScene().name);
        Assert.False(pc.dead);
        Assert.Equal(100, pc.health);
        Assert.Equal(1, pc.uiManager.health.fillAmount);
        Assert.InRange(pc.transform.position.x, -0.1f, 0.1f);
        Assert.InRange(pc.transform.position.z, -0.1f, 0.1f);
    }

    // Fire1 swings: the trail shows during the swing and the slash box takes 15 of the enemy's 30;
    // an enemy just beside the unit box is not hit.
    [Fact]
    public void Job14_SlashHitsEnemiesInTheBox()
    {
        Play.Dungeon(1);
        EnemyController near = Play.EnemyAhead(1.5f);
        EnemyController far = Play.EnemyAhead(5);
        EnemyController beside = Play.EnemyAhead(1.5f);
        beside.transform.position += Play.Player.transform.rotation * new Vector3(1.3f, 0, 0);
        Transform[] parts = Play.Player.GetComponentsInChildren<Transform>(true);
        GameObject trail = System.Array.Find(parts, t => t.name == "HitTrailRight").gameObject;
        Play.Press("Fire1");
        Engine.Run(0.1f);
        Assert.True(trail.activeSelf);
        Engine.Run(0.5f);
        Assert.False(trail.activeSelf);
        Assert.Equal(0.5f, near.healthbar.fillAmount, 3);
        Assert.Equal(1, far.healthbar.fillAmount);
        Assert.Equal(1, beside.healthbar.fillAmount);
    }

    // With Throw in slot 1, Fire1 throws a projectile from the hand along the camera's aim; it
    // hurts the enemy it meets and explodes, and does not go on to the enemy behind.
    [Fact]
    public void Job15_ThrowHitsTheEnemyAimedAt()
    {
        Play.Dungeon(1);
        Equip<PlayerAttackThrow>();
        EnemyController ec = Play.EnemyAhead(6);
        EnemyController behind = Play.EnemyAhead(7.5f);
        Play.Press("Fire1");
        Engine.Run(0.3f);
        GameObject proj = GameObject.Find("Projectile(Clone)");
        Assert.NotNull(proj);
        Assert.InRange(proj.transform.position.x, 0.1f, 1);
        Engine.Run(0.5f);
        Assert.Equal(0.5f, ec.healthbar.fillAmount, 3);
        Assert.Equal(1, behind.healthbar.fillAmount);
        Assert.NotNull(GameObject.Find("ProjectileExplosion(Clone)"));
        Assert.False(Play.Player.GetComponent<PlayerAttackSlash>().enabled);
    }

    // Fire5 with Explode damages the enemies within its radius only.
    [Fact]
    public void Job16_ExplodeHurtsEnemiesAround()
    {
        Play.Dungeon(1);
        Equip<PlayerSpecialExplode>();
        EnemyController near = Play.EnemyAhead(3);
        EnemyController far = Play.EnemyAhead(8);
        Play.Press("Fire5");
        Engine.Run(0.5f);
        Assert.Equal(1 / 3f, near.healthbar.fillAmount, 3);
        Assert.Equal(1, far.healthbar.fillAmount);
        Assert.NotNull(GameObject.Find("ExplodeFX(Clone)"));
    }

    // Fire5 with Wave, bought at the vendor and made active at the trainer, sends a particle wave
    // from the player's feet that hurts the enemy ahead once (its touch trigger is no second
    // target), not the player.
    [Fact]
    public void Job17_WaveHurtsTheEnemyItReaches()
    {
        Play.Town();
        Play.WalkTo(-1);
        Play.Press("Action2");
        Play.Press("Action2");
        Play.Walk(1, 0, 2);
        Play.Press("Action2");
        Assert.True(Play.Player.GetComponent<PlayerSpecialWave>().enabled);
        GameManager.gmSingle.attackTypes.RemoveAll(a => !(a is EnemyAttackOnTouch));
        EnemyController ec = Play.EnemyAhead(5);
        Engine.Step();
        ec.movement.enabled = false;
        Play.Press("Fire5");
        Engine.Run(1);
        Assert.Equal(2 / 3f, ec.healthbar.fillAmount, 3);
        Assert.Equal(100, Play.Player.health);
    }

    // Fire2 with Block raises a shield 5.5 along the aim that stops a charging enemy and throws
    // back the rest of its motion; release takes it down.
    [Fact]
    public void Job18_BlockShieldRepelsUntilReleased()
    {
        Play.Dungeon(1);
        Equip<PlayerUtilityBlock>();
        EnemyController ec = Play.EnemyAhead(4);
        Engine.Step();
        // Held still, so only the charge set below and the shield move it.
        ec.movement.enabled = false;
        Input.SetButton("Fire2", true);
        Engine.Run(0.2f);
        GameObject shield = GameObject.Find("BlockShield(Clone)");
        Camera cam = Play.Player.cam;
        Assert.True(Vector3.Distance(cam.transform.position + cam.transform.forward * 5.5f, shield.transform.position) < 0.1f);
        Rigidbody rb = ec.GetComponent<Rigidbody>();
        rb.velocity = new Vector3(4, 0, -10);
        Engine.Run(0.3f);
        Assert.True(rb.velocity.x < 0);
        Assert.True(ec.transform.position.z > shield.transform.position.z);
        Input.SetButton("Fire2", false);
        Engine.Step();
        Assert.Null(GameObject.Find("BlockShield(Clone)"));
    }

    // Fire2 with Shield holds a sphere over the player as it walks; the icon greys while in use,
    // blackens at the 5 s limit and whitens once the cooldown has drained.
    [Fact]
    public void Job19_ShieldFollowsHoldsAndCoolsDown()
    {
        Play.Town();
        PlayerController pc = Play.Player;
        Equip<PlayerUtilityShield>();
        Image icon = pc.uiManager.ability3;
        Input.SetButton("Fire2", true);
        Play.Walk(1, 0, 1);
        GameObject shield = GameObject.Find("SphereShield(Clone)");
        Assert.Equal(pc.transform.position + Vector3.up, shield.transform.position);
        Assert.True(pc.transform.position.x > 4);
        Assert.True(pc.GetComponent<CapsuleCollider>().isTrigger);
        Assert.Equal(Color.gray, icon.color);
        Engine.Run(4.2f);
        Assert.Equal(Color.black, icon.color);
        Input.SetButton("Fire2", false);
        Engine.Step();
        Assert.Null(GameObject.Find("SphereShield(Clone)"));
        Assert.False(pc.GetComponent<CapsuleCollider>().isTrigger);
        Play.Press("Fire2");
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("SphereShield(Clone)"));
        Assert.Equal(Color.gray, icon.color);
        Engine.Run(5);
        Assert.Equal(Color.white, icon.color);
    }

    // Fire4 with Heal asks for more kills; after two kills it heals a tenth every 0.2 s, up to full.
    [Fact]
    public void Job20_HealNeedsKillsThenHealsOverTime()
    {
        Play.Dungeon(1);
        PlayerController pc = Play.Player;
        Equip<PlayerUtilityHeal>();
        Play.Press("Fire4");
        Assert.Equal("2 more kills needed", pc.uiManager.inspectDisplay.text);
        Assert.Equal(Color.gray, pc.uiManager.ability4.color);
        GameManager.gmSingle.toKill[1].GetHit(30);
        GameManager.gmSingle.toKill[0].GetHit(30);
        pc.GetHit(45);
        Engine.Run(0.5f);
        Assert.Equal(Color.white, pc.uiManager.ability4.color);
        Play.Press("Fire4");
        Assert.Equal(65, pc.health);
        Engine.Run(1);
        Assert.Equal(100, pc.health);
        Assert.Equal(1, pc.uiManager.health.fillAmount);
        Assert.Equal(0, pc.GetComponent<PlayerUtilityHeal>().currentKills);
    }

    // Fire4 with Flask adds half of max below half health, fills above it, and when the two
    // charges are spent says so.
    [Fact]
    public void Job21_FlaskHealsWhileChargesLast()
    {
        Play.Town();
        PlayerController pc = Play.Player;
        Equip<PlayerUtilityFlask>();
        pc.GetHit(70);
        Play.Press("Fire4");
        Assert.Equal(80, pc.health);
        Assert.Equal(0.8f, pc.uiManager.health.fillAmount, 3);
        Play.Press("Fire4");
        Assert.Equal(100, pc.health);
        Assert.Equal(Color.gray, pc.uiManager.ability4.color);
        pc.GetHit(10);
        Play.Press("Fire4");
        Assert.Equal(90, pc.health);
        Assert.Equal("No more flask charges, refil in town", pc.uiManager.inspectDisplay.text);
    }

    // Next to the vendor, Action2 buys Explode for 100 points, then Wave, then finds none left;
    // short of points, Action1 buys nothing.
    [Fact]
    public void Job22_VendorSellsTheNextSkillOfASlot()
    {
        Play.Town();
        PlayerController pc = Play.Player;
        Play.WalkTo(-1);
        Play.Press("Action2");
        Assert.Equal("Explode:Damages enemies around the player", pc.uiManager.inspectDisplay.text);
        Assert.True(pc.GetComponent<PlayerSpecialExplode>().enabled);
        Assert.Contains(pc.GetComponent<PlayerSpecialExplode>(), pc.specialAttacks);
        Assert.True(pc.uiManager.ability2.gameObject.activeSelf);
        Assert.Equal("ExplodeIcon", pc.uiManager.ability2.sprite.name);
        Assert.Equal(1, GameManager.gmSingle.killStats["AbilitiesBought"]);
        Assert.Equal(9899, pc.skillPoints);
        Play.Press("Action2");
        Assert.StartsWith("Wave:", pc.uiManager.inspectDisplay.text);
        Play.Press("Action2");
        Assert.Equal("No more skills to buy", pc.uiManager.inspectDisplay.text);
        pc.skillPoints = 40;
        Play.Press("Action1");
        Assert.Equal("You need 60 more skill points to buy a skill!", pc.uiManager.inspectDisplay.text);
        Assert.Single(pc.NAbasicAttacks);
    }

    // Next to the trainer, Action1 swaps Slash for a bought Throw, and back again.
    [Fact]
    public void Job23_TrainerCyclesTheActiveSkill()
    {
        Play.Town();
        PlayerController pc = Play.Player;
        Play.WalkTo(-1);
        Play.Press("Action1");
        Play.Walk(1, 0, 2);
        Play.Press("Action1");
        Assert.True(pc.GetComponent<PlayerAttackThrow>().enabled);
        Assert.False(pc.GetComponent<PlayerAttackSlash>().enabled);
        Assert.StartsWith("Throw:", pc.uiManager.inspectDisplay.text);
        Assert.Equal("ThrowIcon", pc.uiManager.ability1.sprite.name);
        Play.Press("Action1");
        Assert.True(pc.GetComponent<PlayerAttackSlash>().enabled);
        Assert.False(pc.GetComponent<PlayerAttackThrow>().enabled);
    }

    // Action says nothing out of range; next to the vendor it writes one of its lines, cleared
    // after chatDuration.
    [Fact]
    public void Job24_NpcChatsInRange()
    {
        Play.Town();
        NPCController vendor = GameObject.Find("Vendor").GetComponent<NPCController>();
        Text chat = vendor.chatBox;
        Play.Press("Action");
        Assert.Equal("", chat.text);
        Play.WalkTo(-1);
        Play.Press("Action");
        Assert.Contains(chat.text, vendor.dialogue);
        Assert.Equal("Vendor", vendor.nameUI.text);
        Engine.Run(vendor.chatDuration - 1);
        Assert.Contains(chat.text, vendor.dialogue);
        Engine.Run(2);
        Assert.Equal("", chat.text);
    }

    // The keeper unlocks only the counters that reached 1 (none before a kill) and writes them
    // into its lines.
    [Fact]
    public void Job25_InfoKeeperUnlocksWhatWasMet()
    {
        Play.Town();
        Play.Walk(0, -1, 0.9f);
        Play.Press("Action");
        Assert.Equal(0, GameManager.gmSingle.killStats["InfoUnlocked"]);
        Random.InitState(1);
        GameManager.gmSingle.ChangeScene("Dungeon");
        Engine.Run(10);
        EnemyController ec = GameManager.gmSingle.toKill[0];
        string move = ec.movement.nameString;
        ec.GetHit(30);
        Engine.Run(0.5f);
        GameManager.gmSingle.ChangeScene("Town");
        Engine.Run(0.5f);
        Play.Walk(0, -1, 0.9f);
        Play.Press("Action");
        NPCController keeper = GameObject.Find("Keeper").GetComponent<NPCController>();
        List<string> names = keeper.GetComponent<InfoKeeper>().infoName;
        Assert.Equal("Thank you for your work. Talk to me again for info", keeper.chatBox.text);
        Assert.Equal(move + ": you have met " + move, keeper.dialogue[2 + names.IndexOf(move)]);
        Assert.Equal("EnemiesDefeated: you have met EnemiesDefeated", keeper.dialogue[8]);
        Assert.Equal(3, GameManager.gmSingle.killStats["InfoUnlocked"]);
        Assert.Contains(move, EvolutionManager.evoSingle.unlockedInfo);
        Assert.Equal(4, keeper.dialogue.FindAll(line => line == "Nothing known of this yet.").Count);
    }

    // During a battle an enemy that falls under the floor dies, and the player is put back 3 over a
    // floor of the cluster.
    [Fact]
    public void Job26_UnderFloorCatcherKillsEnemiesAndSavesThePlayer()
    {
        Play.Dungeon(1);
        GameObject catcher = GameManager.gmSingle.mapGen.currentFloor;
        Assert.True(catcher.activeSelf);
        // A Touch enemy's trigger box enters the catcher with its body; one kill is counted.
        EnemyController ec = GameManager.gmSingle.toKill.Find(e => e.attack is EnemyAttackOnTouch);
        ec.transform.position = catcher.transform.position;
        Engine.Run(0.5f);
        Assert.True(ec == null);
        Assert.Equal(1, GameManager.gmSingle.killStats["EnemiesDefeated"]);
        Transform player = Play.Player.transform;
        player.position = catcher.transform.position;
        Engine.Step();
        Assert.Contains(catcher.GetComponent<DungeonUnderFloorScript>().cluster, r => Over(player.position, r.floor.transform));
        Engine.Run(1.5f);
        Assert.True(Play.Player.onGround);
    }

    private static bool Over(Vector3 p, Transform floor)
    {
        Vector3 d = p - floor.position;
        return System.Math.Abs(d.x) <= floor.localScale.x / 2 && System.Math.Abs(d.z) <= floor.localScale.z / 2 && d.y > 2.5f && d.y <= 3;
    }

    // From the Town's spawn into the vendor's range.
    // The skill bought into its slot and made the slot's only active one, as the vendor and the
    // trainer do.
    private static void Equip<T>() where T : PlayerAttacksBase
    {
        PlayerController pc = Play.Player;
        T skill = pc.GetComponent<T>();
        List<PlayerAttacksBase>[] owned = { pc.basicAttacks, pc.specialAttacks, pc.defenseUtilities, pc.supportUtilities };
        List<PlayerAttacksBase>[] unbought = { pc.NAbasicAttacks, pc.NAspecialAttacks, pc.NAdefenseUtilities, pc.NAsupportUtilities };
        for (int i = 0; i < 4; i++)
        {
            if (unbought[i].Remove(skill))
            {
                owned[i].ForEach(p => p.enabled = false);
                owned[i].Add(skill);
                skill.enabled = true;
                pc.uiManager.UpdateAbility(i + 1);
            }
        }
    }
}
