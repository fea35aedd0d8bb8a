// The rules the jobs rest on (issue 7) and the mends of issue 6, each reached through the start's
// own scenes.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Checks single game rules by starting a real game through Play, then setting the shared
/// singletons (GameManager, EvolutionManager, the player) by hand before pressing buttons or
/// calling one game method directly, such as SpawnEnemies, BuySkill, CheckDictionary,
/// SpawnBuildings or UnlockInfo. The properties and helpers at the top only read that shared state,
/// so they are valid only after Play.Town or Play.Dungeon has built the game.
/// </summary>
public class RuleTests
{
    static GameManager Gm { get { return GameManager.gmSingle; } }

    static EvolutionManager Evo { get { return EvolutionManager.evoSingle; } }

    static PlayerUIManager Ui { get { return Play.Player.uiManager; } }

    static T Npc<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Searches inactive children too, so a hidden stage is still found; First throws when no child
    /// has that name, so a misnamed stage fails the test instead of reading as hidden.
    /// </summary>
    static bool Shown(GameObject parent, string stage)
    {
        return parent.GetComponentsInChildren<Transform>(true).First(t => t.name == stage).gameObject.activeSelf;
    }

    [Theory]
    [InlineData(40, 2, 1)]
    [InlineData(50, 2, 3)]
    [InlineData(150, 3, 4)]
    [InlineData(160, 2, 5)]
    public void SpawnEnemies_PoolFollowsAreaBandTimesDifficulty(float area, int difficulty, int spawned)
    {
        // The start's pools: easy 0, medium 2, hard 4; bands at 0.5 and 1.5 of the average.
        Play.Dungeon(1);
        // The floor's z scale is 1, so its area equals the x scale: the rows sit on either side of
        // 50 and of 150, the band edges at 0.5 and 1.5 of this average of 100.
        Gm.mapGen.averageSpawnableArea = 100;
        Gm.currentDifficulty = difficulty;
        // Emptied so the count afterwards holds only what is spawned for this one room, not the
        // first battle's enemies.
        Gm.toKill.Clear();
        Generator.Room room = new Generator.Room(GameObject.CreatePrimitive(PrimitiveType.Cube));
        room.floor.transform.position = new Vector3(500, 0, 500);
        room.floor.transform.localScale = new Vector3(area, 0.2f, 1);

        Gm.SpawnEnemies(new List<Generator.Room> { room });

        Assert.Equal(spawned, Gm.toKill.Count);
    }

    [Fact]
    public void SkillBuyer_SellsOnlyWithPointsAndStock_CountingEachSale()
    {
        Play.Town(1);
        Play.WalkTo(-1);
        // Against a price of 100, 60 points are 40 short, the figure in the message, and both
        // special skills stay unbought.
        Play.Player.skillPoints = 60;
        Play.Press("Action2");
        Assert.Equal("You need 40 more skill points to buy a skill!", Ui.inspectDisplay.text);
        Assert.Equal(2, Play.Player.NAspecialAttacks.Count);

        // Four sales at 100 leave 100 of 500: one each from Action1 to Action4, then the second
        // Action1 finds the basic slot empty.
        Play.Player.skillPoints = 500;
        foreach (string button in new[] { "Action1", "Action2", "Action3", "Action4", "Action1" })
        {
            Play.Press(button);
        }

        Assert.Equal("No more skills to buy", Ui.inspectDisplay.text);
        Assert.Equal(100, Play.Player.skillPoints);
        Assert.Equal(4, Gm.killStats["AbilitiesBought"]);
        // The sales alone leave the vendor stage at 1; it rises only when CheckDictionary runs.
        Assert.Equal(1, Evo.currentVendorBuildingStage);
        Evo.CheckDictionary();
        Assert.Equal(2, Evo.currentVendorBuildingStage);
        Assert.True(Shown(Evo.vendors, "2"));
    }

    [Fact]
    public void SkillChanger_WrapsToFirst_AndLeavesASlotWithNothingEnabled()
    {
        Play.Town(1);
        // Bought directly, without walking to the vendor; the two calls take both special skills.
        Npc<SkillBuyer>("Vendor").BuySkill(2);
        Npc<SkillBuyer>("Vendor").BuySkill(2);
        List<PlayerAttacksBase> slot = Play.Player.specialAttacks;
        Play.WalkTo(1);

        // The first press moves from the first skill to the second, the next wraps back to the
        // first.
        Play.Press("Action2");
        Assert.Equal(new[] { false, true }, slot.Select(s => s.enabled));
        Play.Press("Action2");
        Assert.Equal(new[] { true, false }, slot.Select(s => s.enabled));
        Assert.Equal("Explode", Ui.inspectDisplay.text.Split(':')[0]);

        // With neither skill enabled, GetNextSkill gives null and the press turns nothing on, so
        // the slot stays empty.
        slot[0].enabled = false;
        Assert.Null(Npc<SkillChanger>("Trainer").GetNextSkill(2));
        Play.Press("Action2");
        Assert.Equal(new[] { false, false }, slot.Select(s => s.enabled));
    }

    [Fact]
    public void CheckDictionary_StepsOneStagePerCall_AndStopsPastTheLastThreshold()
    {
        // Thresholds of three entries filled by Add, so each list has spare capacity.
        Play.Town(1);
        foreach (string counter in new[] { "DungeonRuns", "AbilitiesBought", "InfoUnlocked", "EnemiesDefeated" })
        {
            // At 10, each counter is past every threshold, so only the one-stage-per-call rule
            // holds the stages back.
            Gm.killStats[counter] = 10;
        }

        // Expected stages per call: 2, then 3, then 3 again, since a call past the last threshold
        // changes nothing.
        foreach (int stage in new[] { 2, 3, 3 })
        {
            Evo.CheckDictionary();
            Assert.Equal(new[] { stage, stage, stage, stage },
                new[] { Evo.currentTownStage, Evo.currentVendorBuildingStage, Evo.currentInfoBuildingStage, Evo.currentBGStage });
        }
        Assert.True(Shown(Evo.vendors, "3"));
        Assert.False(Shown(Evo.vendors, "2"));
    }

    [Fact]
    public async Task SpawnBuildings_CanShowTheLastHouse_AndEnds()
    {
        Play.Town(1);
        Gm.killStats["EnemiesDefeated"] = 10;
        Evo.CheckDictionary();
        Evo.CheckDictionary();
        List<GameObject> houses = Evo.houses.GetComponentsInChildren<Transform>(true)
            .Where(t => t.name.StartsWith("House")).Select(t => t.gameObject).ToList();
        // Counted before the calls, so the first call asks for exactly as many houses as are
        // hidden and the second asks for one when none is left.
        int hidden = houses.Count(h => !h.activeSelf);

        // Without every index as a candidate, or once no hidden house is left, the loop used never
        // to end, so it runs under a time limit.
        Task spawn = Task.Run(() =>
        {
            Evo.SpawnBuildings(hidden);
            Evo.SpawnBuildings(1);
        });
        // WhenAny returns whichever finishes first; the 5000 ms delay winning means SpawnBuildings
        // never returned.
        Assert.True(await Task.WhenAny(spawn, Task.Delay(5000)) == spawn, "SpawnBuildings did not end");
        // Awaited again so an exception thrown inside the task fails the test.
        await spawn;
        Assert.All(houses, h => Assert.True(h.activeSelf));
    }

    [Fact]
    public void NpcChat_PicksOnlyRealLines()
    {
        Play.Town(1);
        Play.WalkTo(-1);
        NPCController vendor = Npc<NPCController>("Vendor");
        for (int i = 0; i < 20; i++)
        {
            // Cleared before each press, so a line left from an earlier press cannot pass the
            // check.
            vendor.chatBox.text = "";
            Play.Press("Action");
            Assert.Contains(vendor.chatBox.text, vendor.dialogue);
        }
    }

    [Fact]
    public void InfoKeeper_UnlocksAtTheThreshold_CountingEachUnlockOnce()
    {
        Play.Town(1);
        InfoKeeper keeper = Npc<InfoKeeper>("Keeper");
        // With a threshold of 3, Follow at 3 reaches it and Dart at 2 does not.
        keeper.inspectsToUnlock = 3;
        Gm.killStats["Follow"] = 3;
        Gm.killStats["Dart"] = 2;
        Play.Walk(0, -1, 0.9f);

        Play.Press("Action");
        Assert.Equal(new[] { "Follow" }, keeper.unlockedInfo.Keys);
        Assert.Equal(1, Gm.killStats["InfoUnlocked"]);
        // Index 2 holds Follow's info line; index 3 still holds the placeholder.
        Assert.Equal("Follow: you have met Follow", Npc<NPCController>("Keeper").dialogue[2]);
        Assert.Equal("Nothing known of this yet.", Npc<NPCController>("Keeper").dialogue[3]);

        // A second unlock of the same name leaves the InfoUnlocked count at 1.
        keeper.UnlockInfo("Follow");
        Assert.Equal(1, Gm.killStats["InfoUnlocked"]);
    }

    [Fact]
    public void OnGround_StaysWhileOverAnotherGround_ClearsOffAll()
    {
        // Two slabs side by side high over the town: A from x -2 to 2, B from 2 to 6.
        Play.Town(1);
        foreach (float x in new[] { 0f, 4f })
        {
            GameObject slab = GameObject.CreatePrimitive(PrimitiveType.Cube);
            slab.tag = "Ground";
            slab.transform.position = new Vector3(x, 5, 0);
            slab.transform.localScale = new Vector3(4, 0.2f, 4);
        }
        // Just above slab A's top, so the player settles onto it during the half second.
        Play.Player.transform.position = new Vector3(0, 5.2f, 0);
        Engine.Run(0.5f);
        Assert.True(Play.Player.onGround);

        Input.SetAxis("Horizontal", 1);
        // On the way to x 5.4 the player crosses the seam at 2, and onGround is checked on every
        // frame.
        while (Play.Player.transform.position.x < 5.4f)
        {
            Engine.Step();
            Assert.True(Play.Player.onGround, "left A while over B at x " + Play.Player.transform.position.x);
        }
        // Carried on well past B's far edge at 6, so no ground is left beneath.
        while (Play.Player.transform.position.x < 6.8f)
        {
            Engine.Step();
        }
        Assert.False(Play.Player.onGround);
    }

    // A hit on a player already dead and waiting to wake in the Town does not die again.
    [Fact]
    public void PlayerDeath_SecondHitPastZeroLoadsTheTownOnce()
    {
        Play.Dungeon(1);
        int townLoads = 0;
        // Counts only Town loads; the handler is added after the Dungeon is up, so earlier loads
        // are not counted.
        SceneManager.sceneLoaded += (scene, mode) => townLoads += scene.name == "Town" ? 1 : 0;
        Play.Player.GetHit(100);
        Engine.Run(1);
        // The second hit lands 1 s in, while the first death is still waiting to wake in the Town.
        Play.Player.GetHit(10);
        Engine.Run(5);
        Assert.Equal(1, townLoads);
        // A Town load adds a run, so one load gives 1.
        Assert.Equal(1, Gm.killStats["DungeonRuns"]);
    }

    // With one cluster there is no pair to join, with two only the one the tree takes; the map is
    // still finished, its area stored and the player lands in a battle.
    [Theory]
    [InlineData(3, 1, 0)]
    [InlineData(6, 2, 1)]
    public void Generator_FinishesWithOneOrTwoClusters(int roomSpawns, int clusters, int walkways)
    {
        Play.Town(2);
        Gm.ChangeScene("Dungeon");
        // One step brings the Generator into the scene, and roomSpawns is set before the 10 s run
        // in which the map is finished.
        Engine.Step();
        Generator gen = Object.FindObjectOfType<Generator>();
        gen.roomSpawns = roomSpawns;
        Engine.Run(10);
        Assert.Equal(clusters, gen.clusters.Count);
        Assert.Equal(walkways, Play.Walkways().Length);
        Assert.True(gen.averageSpawnableArea > 0);
        Assert.True(Play.Player.onGround && Gm.toKill.Count > 0);
    }

    [Fact]
    public void Generator_WalkwaysJoinEveryCluster()
    {
        Play.Dungeon(1);
        List<List<Generator.Room>> clusters = Gm.mapGen.clusters;
        // Keyed by floor name, which walkway group names use; ToDictionary throws if two floors
        // share a name.
        Dictionary<string, Generator.Room> rooms = clusters.SelectMany(c => c).ToDictionary(r => r.floor.name);
        // The walk starts from cluster 0 and spreads across walkways.
        List<int> joined = new List<int> { 0 };
        Transform[] walkways = Play.Walkways();
        Assert.True(clusters.Count > 1);

        // Passes repeat until one adds no cluster, as the walkway order need not follow the tree.
        for (bool grew = true; grew;)
        {
            grew = false;
            foreach (Transform w in walkways)
            {
                // The walkway's group is named "<room> To <room>"; its two ends rest on those rooms.
                string[] ends = w.parent.name.Split(" To ");
                int[] sides = ends.Select(e => clusters.FindIndex(c => c.Contains(rooms[e]))).ToArray();
                for (int i = 0; i < 2; i++)
                {
                    // The ends lie half the z scale back and forward along the walkway; each must
                    // touch its room's floor bounds within 0.05.
                    Vector3 end = w.position + w.forward * (i == 0 ? -0.5f : 0.5f) * w.localScale.z;
                    Collider floor = rooms[ends[i]].floor.GetComponent<Collider>();
                    Assert.True(Vector3.Distance(floor.ClosestPointOnBounds(end), end) < 0.05f, w.parent.name);
                }
                // Only a walkway with exactly one end already reached adds a cluster; both or
                // neither reached adds nothing.
                if (joined.Contains(sides[0]) != joined.Contains(sides[1]))
                {
                    joined.Add(joined.Contains(sides[0]) ? sides[1] : sides[0]);
                    grew = true;
                }
            }
        }
        Assert.Equal(clusters.Count, joined.Count);
    }
}
