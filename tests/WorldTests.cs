// Jobs 1-10 of the jobs list: the menu, the Town and its growth, the way into the Dungeon, the
// dungeon's making, and the battles with their enemies, each played through the start's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests
{
    [Fact]
    public void Job01_MenuStartLoadsTownAndQuitEndsGame()
    {
        Scenes.Setup(1);
        GameObject.Find("Quit").GetComponent<Quit>().QuitGame();
        Assert.True(Application.quitRequested);
        GameObject.Find("Start").GetComponent<Start>().StartGame();
        Engine.Step();
        Assert.Equal("Town", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("TownRoot"));
        Assert.Null(GameObject.Find("Start"));
    }

    // The kept manager and player are renamed, so a copy left by the reload would be found by name.
    [Fact]
    public void Job02_TownLoadPutsPlayerAtSpawnAndKeepsOneManagerAndPlayer()
    {
        Play.Town(1);
        GameManager gm = GameManager.gmSingle;
        PlayerController pc = Play.Player;
        EvolutionManager evo = EvolutionManager.evoSingle;
        Assert.True(Vector3.Distance(pc.transform.position, GameObject.Find("PlayerSpawn").transform.position) < 0.6f);
        Assert.Equal(0, gm.killStats["DungeonRuns"]);
        Play.Walk(1, 0, 1);
        gm.gameObject.name = "KeptManager";
        pc.transform.parent.name = "KeptPlayer";
        gm.ChangeScene("Town");
        Engine.Run(0.5f);
        Assert.NotNull(GameObject.Find("TownRoot"));
        Assert.Null(GameObject.Find("GameManager"));
        Assert.Null(GameObject.Find("PlayerRoot"));
        Assert.True(gm == GameManager.gmSingle && pc == Play.Player && evo == EvolutionManager.evoSingle && gm && pc);
        Assert.True(Vector3.Distance(pc.transform.position, GameObject.Find("PlayerSpawn").transform.position) < 0.6f);
        Assert.Equal(1, gm.killStats["DungeonRuns"]);
    }

    // Test1 adds 3 to every counter (stage 2 everywhere); the next Town load adds a run (stage 3
    // for town, vendor and info; the background needs 6 kills, so house group 3 stays hidden) and
    // two more houses each time.
    [Fact]
    public void Job03_TownEvolvesOnTest1AndOnTownLoad()
    {
        Play.Town(1);
        Assert.Equal("1111", Stages());
        Assert.Equal(1, HousesShown());
        Play.Press("Test1");
        Assert.Equal("2222", Stages());
        Assert.True(GameObject.Find("Houses").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(3, HousesShown());
        GameManager.gmSingle.ChangeScene("Town");
        Engine.Run(0.5f);
        Assert.Equal("3333", Stages());
        Assert.False(GameObject.Find("Houses").transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(5, HousesShown());
        Assert.Equal(2, EvolutionManager.evoSingle.currentBGStage);
    }

    [Fact]
    public void Job04_WalkingIntoTheEntranceLoadsTheDungeon()
    {
        Play.Town(1);
        Play.Walk(0, 1, 3);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Generator>());
        Assert.Null(GameObject.Find("TownRoot"));
    }

    // Seed 3 has a room under the spawn and, once the scattering leaves some, overlaps to drop.
    [Fact]
    public void Job05_DungeonIsGeneratedAndThePlayerDropsIn()
    {
        Play.Dungeon(3);
        GameManager gm = GameManager.gmSingle;
        Generator gen = gm.mapGen;
        List<Generator.Room> rooms = gen.rooms;
        Assert.InRange(rooms.Count, 2, 49);
        foreach (Generator.Room r in rooms)
        {
            Vector3 s = r.floor.transform.localScale;
            Assert.True(s.x > 15 && s.z > 15 && s.y == 0.2f && r.floor.transform.position.y == 0);
            Assert.DoesNotContain(rooms, o => o != r && r.floor.GetComponent<Collider>().bounds.Contains(o.floor.transform.position));
            List<Generator.Room> c = gen.clusters.Single(k => k.Contains(r));
            Assert.All(rooms.Where(o => o != r && r.CheckDist(o) < 2), o => Assert.True(r.neighbours.Contains(o) && c.Contains(o)));
            Assert.Equal(c[0].floor.GetComponent<Renderer>().material.color, r.floor.GetComponent<Renderer>().material.color);
        }
        Assert.Equal(rooms.Count, gen.clusters.Sum(c => c.Count));
        Assert.Equal(gen.clusters.Count - 1, gen.clusters.Count(c => c.All(r => r.floor.GetComponent<NotifyPlayerEnter>() != null && r.floor.GetComponent<NotifyPlayerEnter>().cluster == c)));
        Assert.Equal(gen.clusters.Count, Play.Walkways().Length);
        Assert.Equal(gen.clusters.Average(c => c.Sum(r => r.floor.transform.localScale.x * r.floor.transform.localScale.z)), gen.averageSpawnableArea, 2);
        Assert.Null(GameObject.Find("MainCamera"));
        Assert.Equal(1, gm.currentDifficulty);
        Assert.True(FlatDistance(Play.Player.transform.position, GameObject.Find("PlayerSpawn").transform.position) < 0.1f);
        Assert.True(Play.Player.onGround && Play.Player.transform.position.y < 0.5f);
    }

    // Seed 1's spawn room belongs to a cluster of more than 1.5 times the average area: on the
    // first run its pool of 4 gives 3 enemies.
    [Fact]
    public void Job06_SteppingOntoAClusterStartsItsBattle()
    {
        Play.Dungeon(1);
        GameManager gm = GameManager.gmSingle;
        List<Generator.Room> cluster = ClusterUnderSpawn();
        Assert.All(cluster, r => Assert.Equal(Color.gray, r.floor.GetComponent<Renderer>().material.color));
        Assert.All(cluster, r => Assert.Null(r.floor.GetComponent<NotifyPlayerEnter>()));
        Assert.Equal(4, GameObject.Find("CurrentWalls").GetComponentsInChildren<Transform>().Count(t => t.name == "Wall"));
        Assert.Contains(gm.mapGen.rooms, r => !cluster.Contains(r) && !r.floor.activeSelf);
        Assert.Contains(Play.Walkways(), t => !t.gameObject.activeSelf);
        Assert.Same(cluster, GameObject.Find("UnderFloor").GetComponent<DungeonUnderFloorScript>().cluster);
        Assert.True(cluster.Sum(r => r.floor.transform.localScale.x * r.floor.transform.localScale.z) > 1.5f * gm.mapGen.averageSpawnableArea);
        Assert.Equal(3, gm.toKill.Count);
        Assert.All(gm.toKill, e => Assert.True(e.movement != null && e.attack != null && e.tag == "Enemy"));
    }

    [Fact]
    public void Job07_EnemyNameIsBuiltAndShownOnInspect()
    {
        Play.Town(1);
        EnemyController ec = Play.EnemyAhead(5);
        Engine.Run(0.5f);
        Assert.Contains(ec.attack.nameString, new[] { "Touch", "Area", "Shoot" });
        Assert.Contains(ec.movement.nameString, new[] { "Follow", "Dart", "ZigZag" });
        string name = ec.attack.nameString + " " + ec.movement.nameString + " Slime";
        Assert.Equal(name, ec.nameString);
        Assert.Equal(name, ec.nameUI.text);
        Assert.False(ec.nameUI.gameObject.activeSelf);
        Play.Press("Fire3");
        Assert.True(ec.nameUI.gameObject.activeInHierarchy);
    }

    // Each movement in turn, as the only one GameManager may pick, starting 8 ahead of the player;
    // in 12 s Follow walks up, Dart dashes twice and ZigZag three times.
    [Fact]
    public void Job08_EachMovementClosesOnThePlayer()
    {
        foreach (Type type in new[] { typeof(EnemyMovementFollow), typeof(EnemyMovementDart), typeof(EnemyMovementZigZag) })
        {
            Play.Town(1);
            GameManager.gmSingle.movementTypes.RemoveAll(m => m.GetType() != type);
            EnemyController ec = Play.EnemyAhead(8);
            float before = FlatDistance(ec.transform.position, Play.Player.transform.position);
            Engine.Run(12);
            Assert.IsType(type, ec.movement);
            Assert.True(FlatDistance(ec.transform.position, Play.Player.transform.position) < before - 2, type.Name);
        }
    }

    // Each attack in turn on a following enemy that starts 2.5 ahead of the player.
    [Fact]
    public void Job09_EachAttackHurtsThePlayerAndTheBarFollows()
    {
        foreach (Type type in new[] { typeof(EnemyAttackOnTouch), typeof(EnemyAttackAOE), typeof(EnemyAttackSingleProjectile) })
        {
            Play.Town(1);
            GameManager.gmSingle.attackTypes.RemoveAll(a => a.GetType() != type);
            GameManager.gmSingle.movementTypes.RemoveAll(m => !(m is EnemyMovementFollow));
            EnemyController ec = Play.EnemyAhead(2.5f);
            Engine.Run(6);
            Assert.IsType(type, ec.attack);
            Assert.True(Play.Player.health < Play.Player.maxHealth, type.Name);
            Assert.Equal(Play.Player.health / Play.Player.maxHealth, Play.Player.uiManager.health.fillAmount);
        }
    }

    // The three enemies of the first battle are hit to death; the cluster opens up again.
    [Fact]
    public void Job10_DeadEnemiesAreCountedAndTheLastEndsTheBattle()
    {
        Play.Dungeon(1);
        GameManager gm = GameManager.gmSingle;
        List<EnemyController> enemies = new List<EnemyController>(gm.toKill);
        enemies[0].GetHit(15);
        Assert.Equal(0.5f, enemies[0].healthbar.fillAmount);
        Engine.Run(0.5f);
        Assert.True(enemies[0]);
        foreach (EnemyController ec in enemies)
        {
            ec.GetHit(30);
        }
        Engine.Run(0.5f);
        Assert.All(enemies, e => Assert.True(e == null));
        Assert.Empty(gm.toKill);
        Assert.Equal(3, gm.killStats["EnemiesDefeated"]);
        Assert.Equal(3, new[] { "Follow", "Dart", "ZigZag" }.Sum(n => gm.killStats.GetValueOrDefault(n)));
        Assert.Equal(3, new[] { "Touch", "Area", "Shoot" }.Sum(n => gm.killStats.GetValueOrDefault(n)));
        Assert.Null(GameObject.Find("CurrentWalls"));
        Assert.Null(GameObject.Find("UnderFloor"));
        Assert.All(gm.mapGen.rooms, r => Assert.True(r.floor.activeSelf));
        Assert.All(Play.Walkways(), t => Assert.True(t.gameObject.activeSelf));
    }

    private static float FlatDistance(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));
    }

    // The shown stage child of the town ground, the entrance, the vendors and the info building.
    private static string Stages()
    {
        string shown = "";
        foreach (string name in new[] { "TownGround", "DungeonEntrance", "Vendors", "Info" })
        {
            foreach (Transform t in GameObject.Find(name).GetComponentsInChildren<Transform>())
            {
                shown += t.name.Length <= 2 ? t.name : "";
            }
        }
        return shown;
    }

    private static int HousesShown()
    {
        return GameObject.Find("Houses").GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("House "));
    }

    private static List<Generator.Room> ClusterUnderSpawn()
    {
        return GameManager.gmSingle.mapGen.clusters.Single(c => c.Any(r => r.floor.GetComponent<Collider>().bounds.Contains(Vector3.zero)));
    }
}
