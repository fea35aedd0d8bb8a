// The console start: builds the game through Scenes, then reads one command a line from standard
// input and does the player's part (clicks, buttons, axes, waiting) and shows the screen (look).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Program
{
    /// <summary>
    /// Runs until standard input ends or the game has asked to quit; a command that throws is
    /// printed and the loop goes on, so one bad line does not end a scripted run.
    /// </summary>
    public static void Main(string[] args)
    {
        // Numbers print and parse the same way whatever the machine's language.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The optional first argument seeds Random through Scenes.Setup; without it the seed is 0,
        // and a non-integer argument throws here, before anything is built.
        int seed = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
        Scenes.Setup(seed);
        string line;
        // Application.quitRequested is tested before ReadLine, so after a Quit click the loop
        // stops without reading or running any further line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // A '#' starts a comment, on its own line or after a command.
            int hash = line.IndexOf('#');
            if (hash >= 0)
            {
                // For example, "press Jump # jump once" becomes "press Jump" after this cut and
                // the Trim below.
                line = line.Substring(0, hash);
            }
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

    // Runs one command; wrong words or argument counts are reported as unknown.
    private static void Command(string line)
    {
        // A null separator array splits on any whitespace, and empty entries are dropped, so "hold
        // Jump" still gives two words.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length == 2 ? words[1] : null;
        // The switch key is the word itself for one word and the first word plus " _" for more, so
        // "wait 2" matches "wait _" with arg "2", while "axis Horizontal 1" gives "axis _", which
        // no case has, and is handled in default.
        switch (words.Length == 1 ? words[0] : words[0] + " _")
        {
            case "click _":
                Click(arg);
                break;
            case "hold _":
                Input.SetButton(arg, true);
                break;
            case "release _":
                Input.SetButton(arg, false);
                break;
            case "press _":
                // Down for exactly one frame, then up for one.
                Input.SetButton(arg, true);
                Engine.Step();
                Input.SetButton(arg, false);
                // If the down frame made the game quit, the up frame is skipped, so no frame runs
                // after the quit request.
                if (!Application.quitRequested)
                {
                    Engine.Step();
                }
                break;
            case "wait _":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "look":
                Look();
                break;
            default:
                // Only the two axis names are accepted, and the value is passed on as parsed, with
                // no clamping here.
                if (words.Length == 3 && words[0] == "axis" && (words[1] == "Horizontal" || words[1] == "Vertical"))
                {
                    Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                }
                else
                {
                    Console.WriteLine("unknown command: " + line);
                }
                break;
        }
    }

    // Presses one of the menu's buttons, as the UI's OnClick would, then runs a frame.
    private static void Click(string name)
    {
        // Find looks the button up by name, and that object must also carry the matching
        // component, so "click Start" in a scene without it prints "nothing to click".
        GameObject go = GameObject.Find(name);
        if (name == "Start" && go != null && go.GetComponent<Start>() != null)
        {
            go.GetComponent<Start>().StartGame();
        }
        else if (name == "Quit" && go != null && go.GetComponent<Quit>() != null)
        {
            go.GetComponent<Quit>().QuitGame();
        }
        else
        {
            Console.WriteLine("nothing to click: " + name);
            return;
        }
        // One frame runs after a successful click so its effects have happened before the next
        // command; a failed click runs no frame.
        Engine.Step();
    }

    // Prints what the screen would show.
    private static void Look()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // pcSingle is null until a PlayerController exists, as on the Menu, so there the player
        // and ability lines are skipped.
        PlayerController pc = PlayerController.pcSingle;
        if (pc != null)
        {
            PlayerUIManager ui = pc.uiManager;
            // Health and maxHealth come from the controller and the bar from the UI image, so the
            // two can be compared; at 15/30 with the bar filled to match, it prints health 15/30
            // bar 0.5.
            Console.WriteLine("player: pos " + pc.transform.position + " health " + F(pc.health) + "/" + F(pc.maxHealth)
                + " bar " + (ui != null && ui.health != null ? F(ui.health.fillAmount) : "none")
                + " onGround " + B(pc.onGround) + " dead " + B(pc.dead));
            if (ui != null)
            {
                Console.WriteLine("inspect: " + (ui.inspectDisplay != null ? ui.inspectDisplay.text : ""));
                Console.WriteLine("abilities:");
                Image[] slots = { ui.ability1, ui.ability2, ui.ability3, ui.ability4 };
                for (int i = 0; i < slots.Length; i++)
                {
                    Image image = slots[i];
                    // Shown or hidden comes from the slot image's own active flag, not from its
                    // parents.
                    Console.WriteLine("  slot " + (i + 1) + ": " + (image.gameObject.activeSelf ? "shown" : "hidden")
                        + " sprite " + (image.sprite != null ? image.sprite.name : "none") + " color " + image.color);
                }
            }
        }
        GameObject chatBox = GameObject.Find("ChatBox");
        Text chat = chatBox != null ? chatBox.GetComponent<Text>() : null;
        if (chat != null)
        {
            Console.WriteLine("chat: " + chat.text);
        }
        // These are the NPC names BuildTown makes; when Find gives null or the object has no
        // NPCController, nothing prints for it.
        foreach (string npcName in new[] { "Vendor", "Trainer", "Keeper" })
        {
            GameObject go = GameObject.Find(npcName);
            NPCController npc = go != null ? go.GetComponent<NPCController>() : null;
            if (npc != null)
            {
                Console.WriteLine("npc " + npcName + ": pos " + go.transform.position + " name " + Shown(npc.nameUI)
                    + " in range " + B(npc.playerInRange));
            }
        }
        GameManager gm = GameManager.gmSingle;
        if (gm != null && gm.toKill != null)
        {
            foreach (EnemyController ec in gm.toKill)
            {
                if (ec != null)
                {
                    Console.WriteLine("enemy " + ec.nameString + ": pos " + ec.transform.position + " health bar "
                        + (ec.healthbar != null ? F(ec.healthbar.fillAmount) : "none") + " name " + Shown(ec.nameUI));
                }
            }
        }
        // Town details print only when the active scene is named Town, and dungeon details
        // whenever a Generator exists, which BuildDungeon adds to the Map object.
        if (SceneManager.GetActiveScene().name == "Town")
        {
            LookTown();
        }
        Generator generator = UnityEngine.Object.FindObjectOfType<Generator>();
        if (generator != null)
        {
            LookDungeon(generator);
        }
        if (gm != null)
        {
            List<string> kills = new List<string>();
            // Each killStats entry becomes key=value, joined by spaces in the dictionary's
            // enumeration order, so a key with 2 kills prints as key=2; an empty dictionary prints
            // "kills: " alone.
            foreach (KeyValuePair<string, int> stat in gm.killStats)
            {
                kills.Add(stat.Key + "=" + stat.Value);
            }
            Console.WriteLine("kills: " + string.Join(" ", kills));
        }
    }

    // The town's stages and which stage objects and houses show.
    private static void LookTown()
    {
        EvolutionManager evo = EvolutionManager.evoSingle;
        if (evo != null)
        {
            Console.WriteLine("town stages: town " + evo.currentTownStage + " vendor " + evo.currentVendorBuildingStage
                + " info " + evo.currentInfoBuildingStage + " background " + evo.currentBGStage);
        }
        foreach (string name in new[] { "TownGround", "DungeonEntrance", "Vendors", "Info" })
        {
            GameObject go = GameObject.Find(name);
            if (go != null)
            {
                Console.WriteLine(name + " shows: " + ShownStages(go.transform));
            }
        }
        GameObject houses = GameObject.Find("Houses");
        if (houses != null)
        {
            int shown = 0;
            // GetComponentsInChildren with true walks the Houses root, the stage groups and every
            // house, inactive ones included; names of two characters or fewer are the groups "1"
            // to "3", so only the root and the houses pass. activeSelf ignores parents, so a house
            // counts even while its group is hidden. With the root and two houses active the loop
            // counts 3, and the line below makes it 2.
            foreach (Transform t in houses.GetComponentsInChildren<Transform>(true))
            {
                if (t.name.Length > 2 && t.gameObject.activeSelf)
                {
                    shown++;
                }
            }
            // The Houses root itself has a long name and is counted with the houses when active.
            if (houses.activeSelf)
            {
                shown--;
            }
            Console.WriteLine("houses: " + shown + " shown");
            Console.WriteLine("house groups shown: " + ShownStages(houses.transform));
        }
    }

    // The dungeon's generated map and the battle state.
    private static void LookDungeon(Generator generator)
    {
        Console.WriteLine("rooms: " + generator.rooms.Count);
        Console.WriteLine("clusters: " + (generator.clusters?.Count ?? 0));
        int walkways = 0;
        GameObject map = GameObject.Find("Map");
        if (map != null)
        {
            foreach (Transform t in map.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == "walkway")
                {
                    walkways++;
                }
            }
        }
        Console.WriteLine("walkways: " + walkways);
        GameObject walls = GameObject.Find("CurrentWalls");
        Console.WriteLine("walls: " + (walls != null ? walls.transform.childCount : 0));
        GameManager gm = GameManager.gmSingle;
        if (gm != null)
        {
            Console.WriteLine("difficulty: " + gm.currentDifficulty);
            Console.WriteLine("enemies left: " + (gm.toKill != null ? gm.toKill.Count : 0));
        }
    }

    // Names of the active direct children named like stages ("1", "2", ...).
    private static string ShownStages(Transform parent)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            // Stage children are told apart by a name of at most two characters, matching the "1"
            // to "3" that BuildTown makes; only the child's own active flag is checked.
            if (child.name.Length <= 2 && child.gameObject.activeSelf)
            {
                names.Add(child.name);
            }
        }
        return string.Join(" ", names);
    }

    // A name label over a character: shown "TEXT" or hidden.
    private static string Shown(Text label)
    {
        // A missing label and a hidden one both print "hidden"; an active one prints its text in
        // quotes, such as shown "Slime".
        return label != null && label.gameObject.activeSelf ? "shown \"" + label.text + "\"" : "hidden";
    }

    private static string F(float value)
    {
        // At most two decimals with trailing zeros dropped: 0.5 prints 0.5, one third prints 0.33
        // and 30 prints 30.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    private static string B(bool value)
    {
        // Lower case, unlike bool.ToString, which gives True and False.
        return value ? "true" : "false";
    }
}
