/*
 * Grows the town as play counters rise. CheckDictionary reads four counters from GameManager's
 * killStats and raises each matching stage by at most one when its threshold is met. It then
 * switches which stage groups show under the town ground, dungeon entrance, vendors, info and
 * houses, and spawns houses. Stage groups are children with one- or two-character names.
 * GetReferences must fill the five scene objects before CheckDictionary runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class EvolutionManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance set in Awake. InfoKeeper adds unlocked entries to it through this field.
    /// </summary>
    public static EvolutionManager evoSingle;
    
    /// <summary>
    /// Stages start at 1 and also index their threshold lists, so element 0 of each list is never
    /// read.
    /// </summary>
    public int currentTownStage = 1;
    public int currentVendorBuildingStage = 1;
    public int currentInfoBuildingStage = 1;

    public int currentBGStage = 1;
    public List<int> townStageThresholds;
    public List<int> vendorBuildThresholds;
    public List<int> infoBuildThresholds;
    public List<int> bgThresholds;

    public List<string> unlockedInfo;

    public GameObject vendors;
    public GameObject info;
    public GameObject houses;
    public GameObject dungeonEntrance;
    public GameObject townGround;
    private List<int> spawnedHouses = new List<int>();

    

    /// <summary>
    /// Keeps the first instance. A later copy destroys its whole GameObject and never replaces
    /// evoSingle.
    /// </summary>
    private void Awake()
    {
        if(evoSingle == null)
        {
            evoSingle = this;
        }
        else if(evoSingle != null && evoSingle != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {


        
    }

    // Update is called once per frame
    void Update()
    {
        // The Test1 button adds 3 to each of the four counters and reruns the check. All four keys
        // must already exist, since += reads the key first and a missing key throws.
        if (Input.GetButtonDown("Test1"))
        {
            GameManager.gmSingle.killStats["DungeonRuns"] += 3;
            GameManager.gmSingle.killStats["AbilitiesBought"] += 3;
            GameManager.gmSingle.killStats["InfoUnlocked"] += 3;
            GameManager.gmSingle.killStats["EnemiesDefeated"] += 3;
            CheckDictionary();
        }
    }

    /// <summary>
    /// Finds the five parent objects by exact scene name. This must run after the town scene is
    /// loaded, because every Evolve method and SpawnBuildings use these objects.
    /// </summary>
    public void GetReferences()
    {
        vendors = GameObject.Find("Vendors");
        info = GameObject.Find("Info");
        houses = GameObject.Find("Houses");
        dungeonEntrance = GameObject.Find("DungeonEntrance");
        townGround = GameObject.Find("TownGround");
    }

    public void CheckDictionary()
    {
        if (GameManager.gmSingle.killStats.ContainsKey("DungeonRuns"))
        {
            
            // The stage is also used as an index, so with thresholds {0, 5, 10} stage 1 moves up at
            // 5 runs and stage 2 at 10.
            if (currentTownStage < townStageThresholds.Count && GameManager.gmSingle.killStats["DungeonRuns"] >= townStageThresholds[currentTownStage])
            {
                currentTownStage++;
            }
        }
        // Each Evolve call runs even when its counter is missing, so the shown groups always match
        // the current stage.
        EvolveTownStage();

        if (GameManager.gmSingle.killStats.ContainsKey("AbilitiesBought"))
        {
            
            if (currentVendorBuildingStage < vendorBuildThresholds.Count && GameManager.gmSingle.killStats["AbilitiesBought"] >= vendorBuildThresholds[currentVendorBuildingStage])
            {
                currentVendorBuildingStage++;
            }
        }
        EvolveVendor();
        if (GameManager.gmSingle.killStats.ContainsKey("InfoUnlocked"))
        {
            
            if (currentInfoBuildingStage < infoBuildThresholds.Count && GameManager.gmSingle.killStats["InfoUnlocked"] >= infoBuildThresholds[currentInfoBuildingStage])
            {
                currentInfoBuildingStage++;
            }
        }
        EvolveInfo();
        if (GameManager.gmSingle.killStats.ContainsKey("EnemiesDefeated"))
        {
            
            if (currentBGStage < bgThresholds.Count && GameManager.gmSingle.killStats["EnemiesDefeated"] >= bgThresholds[currentBGStage])
            {
                currentBGStage++;
            }
        }
        EvolveBG();
        // The number of houses tried equals the background stage. For example, at stage 3 each
        // call tries to reveal three more.
        SpawnBuildings(currentBGStage);

    }

    private void EvolveTownStage()
    {
        Transform[] children;
        children = townGround.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            // Names of one or two characters mark stage groups; longer names are left alone.
            // Contains matches the digit anywhere in the name, so at stage 1 groups named "1" and
            // "12" show, and at stage 2 "2" and "12" show.
            if (child.name.Length <= 2)
            {
                if (child.name.Contains(currentTownStage.ToString()))
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        children = dungeonEntrance.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.name.Length <= 2)
            {
                if (child.name.Contains(currentTownStage.ToString()))
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    private void EvolveVendor()
    {
        Transform[] children;
        children = vendors.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.name.Length <= 2) {
                if (child.name.Contains(currentVendorBuildingStage.ToString()))
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
    private void EvolveInfo()
    {
        Transform[] children;
        children = info.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.name.Length <= 2)
            {
                if (child.name.Contains(currentInfoBuildingStage.ToString()))
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Unlike the other Evolve methods this only switches groups on, so groups from earlier
    /// background stages stay visible.
    /// </summary>
    private void EvolveBG()
    {
        Transform[] children;
        children = houses.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.name.Length <= 2)
            {
                if (child.name.Contains(currentBGStage.ToString()))
                {
                    child.gameObject.SetActive(true);
                }
                
            }
        }
        
        
    }

    public void SpawnBuildings(int n)
    {
        // The array holds the houses object itself at index 0 and then every descendant in
        // hierarchy order. Stored indices stay valid only while that order does not change.
        Transform[] children = houses.GetComponentsInChildren<Transform>(true);
        List<int> availableHouses= new List<int>(children.Length);
        
        
        


        for (int i = 0; i < children.Length; i++)
        {
            
            availableHouses.Add(i);
        }


       // Houses revealed on earlier calls are switched back on and taken out of the pool, so they
       // are not picked again.
       foreach(int house in spawnedHouses)
       {
            Debug.Log(house+" ");
            children[house].gameObject.SetActive(true);
            availableHouses.Remove(house);
       }
       // Ends early once every index has been tried, so a town with no hidden house left does not
       // hang.
       while(n>0 && availableHouses.Count > 0)
       {
            int randomIndex = availableHouses.ElementAt(UnityEngine.Random.Range(0, availableHouses.Count));
            // Removes by value, which here equals the index, so each index is drawn at most once
            // per call.
            availableHouses.Remove(randomIndex);
            // A house (not a stage group, whose name is one or two characters) counts only if its
            // parent stage group is active and the house itself is still hidden; other picks are
            // not tried again.
            if (children[randomIndex].name.Length > 2 && children[randomIndex].parent.gameObject.activeSelf && !children[randomIndex].gameObject.activeSelf)
            {
                
                children[randomIndex].gameObject.SetActive(true);
                spawnedHouses.Add(randomIndex);
                n--;

            }
            
       }
       
       
       
    }
}
