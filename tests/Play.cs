// Plays the game through the start's own scenes, as the console start does: the tests share the
// engine's static state, so they run one at a time and each begins a fresh game.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public static PlayerController Player { get { return PlayerController.pcSingle; } }

    /// <summary>
    /// A new game clicked through the Menu into the Town, the player standing at the spawn.
    /// </summary>
    public static void Town(int seed = 1)
    {
        Scenes.Setup(seed);
        GameObject.Find("Start").GetComponent<Start>().StartGame();
        Engine.Run(0.5f);
    }

    /// <summary>
    /// A new game taken into the Dungeon; seed 1 has a room under the spawn, so the player has
    /// landed and the first battle has started.
    /// </summary>
    public static void Dungeon(int seed = 1)
    {
        Town(seed);
        GameManager.gmSingle.ChangeScene("Dungeon");
        Engine.Run(10);
    }

    /// <summary>
    /// Down for one frame, then up for one.
    /// </summary>
    public static void Press(string button)
    {
        Input.SetButton(button, true);
        Engine.Step();
        Input.SetButton(button, false);
        Engine.Step();
    }

    public static void Walk(float horizontal, float vertical, float seconds)
    {
        Input.SetAxis("Horizontal", horizontal);
        Input.SetAxis("Vertical", vertical);
        Engine.Run(seconds);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    /// <summary>
    /// In the Town, from the spawn, walks to the vendor (side -1) or the trainer (side 1).
    /// </summary>
    public static void WalkTo(float side)
    {
        Walk(side, 0, 1);
        Walk(0, 1, 0.9f);
    }

    /// <summary>
    /// The dungeon's walkways, shown or hidden.
    /// </summary>
    public static Transform[] Walkways()
    {
        return System.Array.FindAll(GameObject.Find("Map").GetComponentsInChildren<Transform>(true), t => t.name == "walkway");
    }

    /// <summary>
    /// An enemy of the game's own making, standing on the floor at the given distance in front of
    /// the player, with no attack of its own.
    /// </summary>
    public static EnemyController EnemyAhead(float distance)
    {
        EnemyController ec = GameManager.gmSingle.SpawnEnemy(Player.transform.position + Player.transform.forward * distance + new Vector3(0, 0.6f, 0));
        GameManager.gmSingle.toKill.Add(ec);
        return ec;
    }
}
