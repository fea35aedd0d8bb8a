/*
 * Places the player after each scene load, raises difficulty on each Dungeon load and runs battles
 * over map clusters. InitiateBattle greys a cluster, has the Generator wall it off and hide nearby
 * objects, then spawns enemies scaled by cluster area and difficulty. EnemyDead tallies kills by
 * part name in killStats and restores the map once toKill is empty. Player death returns to Town
 * with health reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager gmSingle;
    Scene activeScene;

    //Player
    public GameObject playerControl;
    GameObject playerSpawn;

    //Map Generator
    public Generator mapGen;

    public EvolutionManager evolutionManager;

    //Enemy bases for evolution
    public List<GameObject> enemyBases;
    /// <summary>
    /// Only each entry's runtime type is used: SpawnEnemy adds a new component of that type, and
    /// the cast gives null unless it derives from EnemyMovementBasic.
    /// </summary>
    public List<Component> movementTypes;

    public List<Component> attackTypes;

    /// <summary>
    /// Raised by one on each Dungeon load and multiplied into the pool size, so starting from 0 it
    /// is 1 during the first dungeon run.
    /// </summary>
    public int currentDifficulty = 0;
    List<GameObject> disabledObjects;
    public List<EnemyController> toKill;
    public int defaultEasyPool = 2;
    public int defaultMediumPool = 4;
    public int defaultHardPool = 8;

    //StatTypes, Amount
    public Dictionary<string, int> killStats = new Dictionary<string, int>();

    /// <summary>
    /// Fractions of the generator's average cluster area: below 0.5 of it is easy, above 1.5 is
    /// hard, otherwise medium.
    /// </summary>
    public float easySpawnThreshold = 0.5f;
    public float hardSpawnThreshold = 1.5f;

    void Awake()
    {
        if (gmSingle == null)
        {
            gmSingle = this;
        }
        else if (gmSingle != null && gmSingle != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        activeScene = SceneManager.GetActiveScene();
        playerSpawn = GameObject.Find("PlayerSpawn");

        // Dictionary.Add throws on a key already present, so these four fixed counters rely on
        // Start running once; EnemyDead adds further keys named after enemy parts.
        killStats.Add("DungeonRuns", 0);
        killStats.Add("AbilitiesBought", 0);
        killStats.Add("InfoUnlocked", 0);

        killStats.Add("EnemiesDefeated", 0);
    }

    public void ChangeScene(string scene)
    {
        SceneManager.LoadScene(scene);
        activeScene = SceneManager.GetSceneByName(scene);
        Debug.Log("You are now in: " + activeScene.name);
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        playerSpawn = GameObject.Find("PlayerSpawn");
        // The player is parked 300 above the origin with no velocity until the scene's coroutine
        // moves it to PlayerSpawn, at once for Town and after a delay for Dungeon.
        playerControl.transform.SetPositionAndRotation(new Vector3(0, 300, 0), playerSpawn.transform.rotation);
        playerControl.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerControl.GetComponent<PlayerController>().onGround = true;
        
        if (scene.name == "Dungeon")
        {
            StartCoroutine(_DungeonLoading());   
        }
        else if (scene.name == "Town")
        {
            StartCoroutine(_TownLoading());
        }
    }

    public IEnumerator _DungeonLoading()
    {
        mapGen = FindObjectOfType<Generator>();
        GameObject cam = GameObject.Find("MainCamera");
        currentDifficulty++;
        // The nine seconds cover the Generator's map coroutine, whose own waits add up to eight
        // seconds, before the camera is turned off and the player dropped at PlayerSpawn.
        yield return new WaitForSeconds(9f);
        cam.SetActive(false);
        playerControl.transform.SetPositionAndRotation(playerSpawn.transform.position, playerSpawn.transform.rotation);
        playerControl.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerControl.GetComponent<PlayerController>().onGround = false;
        yield return null;
    }

    public IEnumerator _TownLoading()
    {
        playerControl.transform.SetPositionAndRotation(playerSpawn.transform.position, playerSpawn.transform.rotation);
        playerControl.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerControl.GetComponent<PlayerController>().onGround = false;

        if (killStats.ContainsKey("DungeonRuns"))
        {
            killStats["DungeonRuns"]++;
        }

        EvolutionManager.evoSingle.GetReferences();
        EvolutionManager.evoSingle.CheckDictionary();
        yield return null;
    }

    /// <summary>
    /// Clones a random enemy base with one random movement and one random attack component; both
    /// branches pick the same way, so difficulty does not change the result.
    /// </summary>
    public EnemyController SpawnEnemy(Vector3 location, int difficulty = 0)
    {
        GameObject newEnemy = Instantiate(enemyBases[Random.Range(0, enemyBases.Count)], location, Quaternion.identity);
        EnemyController ec = newEnemy.GetComponent<EnemyController>();
        EnemyMovementBasic movementCl;
        EnemyAttackBasic attackCl;
        if (difficulty == 0)
        {
            movementCl = newEnemy.AddComponent(movementTypes[Random.Range(0, movementTypes.Count)].GetType()) as EnemyMovementBasic;
            ec.movement = movementCl;

            attackCl = newEnemy.AddComponent(attackTypes[Random.Range(0, attackTypes.Count)].GetType()) as EnemyAttackBasic;
            ec.attack = attackCl;
        }
        else
        {
            movementCl = newEnemy.AddComponent(movementTypes[Random.Range(0, movementTypes.Count)].GetType()) as EnemyMovementBasic;
            ec.movement = movementCl;

            attackCl = newEnemy.AddComponent(attackTypes[Random.Range(0, attackTypes.Count)].GetType()) as EnemyAttackBasic;
            ec.attack = attackCl;
        }
        return ec;
    }

    public void InitiateBattle(List<Generator.Room> cluster)
    {
        foreach (Generator.Room r in cluster)
        {
            r.floor.GetComponent<Renderer>().material.color = Color.gray;
        }
        disabledObjects = mapGen.SetupCluster(cluster);

        SpawnEnemies(cluster);
    }

    public void FinishBattle()
    {
        mapGen.RestoreMap(disabledObjects);
    }

    public void SpawnEnemies(List<Generator.Room> cluster)
    {
        int currentPool = 0;
        // Example: a medium cluster on the second dungeon run gives 4 × 2 = 8 pool points.
        switch (GetBattleDifficulty(cluster))
        {
            case 0:
                currentPool = defaultEasyPool * currentDifficulty;
                break;
            case 1:
                currentPool = defaultMediumPool * currentDifficulty;
                break;
            case 2:
                currentPool = defaultHardPool * currentDifficulty;
                break;
        }

        // Each enemy costs 2 and the loop runs while the pool is not negative, so a pool of 8
        // spawns five enemies (8, 6, 4, 2, 0) and a pool of 0 still spawns one.
        while (currentPool >= 0)
        {
            int randomRoom = Random.Range(0, cluster.Count);
            // Picks a uniform point over the chosen room's x × z footprint, 3 units above the
            // floor's centre height.
            Vector3 randomLocation = (cluster[randomRoom].floor.transform.position + new Vector3(Random.Range(-1 * cluster[randomRoom].floor.transform.localScale.x / 2, cluster[randomRoom].floor.transform.localScale.x / 2), 3, Random.Range(-1 * cluster[randomRoom].floor.transform.localScale.z / 2, cluster[randomRoom].floor.transform.localScale.z / 2)));

            EnemyController newEnemy = SpawnEnemy(randomLocation, currentDifficulty);
            currentPool -= 2;
            toKill.Add(newEnemy);
        }
    }

    /// <summary>
    /// Sums floor area as x × z scale over the cluster and grades it against the generator's
    /// average; e.g. an average of 600 makes below 300 easy and above 900 hard.
    /// </summary>
    int GetBattleDifficulty(List<Generator.Room> cluster)
    {
        float area = 0;
        foreach (Generator.Room r in cluster)
        {
            area += r.floor.transform.localScale.x * r.floor.transform.localScale.z;
        }
        if (area < mapGen.averageSpawnableArea * easySpawnThreshold)
        {
            return 0;
        }
        else if(area > mapGen.averageSpawnableArea * hardSpawnThreshold)
        {
            return 2;
        }
        return 1;
    }

    public void EnemyDead(EnemyController ec)
    {
        //Update statistics
        if (killStats.ContainsKey(ec.movement.nameString))
        {
            killStats[ec.movement.nameString]++;
        }
        else
        {
            killStats.Add(ec.movement.nameString, 1);
        }

        if (killStats.ContainsKey(ec.attack.nameString))
        {
            killStats[ec.attack.nameString]++;
        }
        else
        {
            killStats.Add(ec.attack.nameString, 1);
        }
        killStats["EnemiesDefeated"]++;

        toKill.Remove(ec);
        Debug.Log("Enemies left " + toKill.Count);
        // The map is restored only when the last tracked enemy dies; Remove on an enemy not in the
        // list leaves the count as it was.
        if (toKill.Count == 0)
        {
            FinishBattle();
        }

        if (PlayerController.pcSingle.GetComponent<PlayerUtilityHeal>())
        {
            PlayerController.pcSingle.GetComponent<PlayerUtilityHeal>().currentKills++;
        }
    }

    /// <summary>
    /// LoadScene finishes on a later frame, so health and death flags are reset first and
    /// OnLevelFinishedLoading then moves the player to the Town spawn.
    /// </summary>
    public void PlayerDeath()
    {

        ChangeScene("Town");
        PlayerController.pcSingle.health = PlayerController.pcSingle.maxHealth;
        PlayerController.pcSingle.uiManager.UpdateHealth();
        PlayerController.pcSingle.dead = false;
        PlayerController.pcSingle.anim.SetBool("dead", false);
    }
}
