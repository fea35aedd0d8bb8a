/*
 * Builds what Unity would load from the game's assets: the prefabs, the "Menu", "Town" and
 * "Dungeon" scenes and the player's animator states. Art is blank placeholders: plain cubes and
 * named sprites. The start and the tests both begin a game through Setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // Prefabs, made once under an inactive holder kept across loads, as assets are.
    public static GameObject enemyBase;
    public static GameObject skillTypes;
    public static GameObject blockShield;
    public static GameObject sphereShield;
    public static BasicProjectile projectile;
    public static ParticleSystem deathFX, touchFX, areaFX, bulletFX, explodeFX, waveFX, projectileExplosion;
    /// <summary>
    /// The inactive Prefabs object's transform, set by BuildPrefabs; Particles and the prefab Cube
    /// and Make calls parent to it, so they must run after it is set.
    /// </summary>
    static Transform holder;

    /// <summary>
    /// Starts a new game: a clean engine, Random seeded, the prefabs and scenes made, and the Menu
    /// loaded.
    /// </summary>
    public static void Setup(int seed)
    {
        // Engine.Reset runs before anything is built, and Random is seeded before any builder
        // runs, so random draws made while building or playing all come after the seed. The three
        // scenes are only registered with their builders here; the Menu is loaded and one frame
        // stepped before Setup returns.
        Engine.Reset();
        Random.InitState(seed);
        Engine.Build(BuildPrefabs);
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Town", BuildTown);
        SceneManager.AddScene("Dungeon", BuildDungeon);
        SceneManager.LoadScene("Menu");
        Engine.Step();
    }

    /// <summary>
    /// With worldPositionStays false the object takes the parent's space as is, so localPosition is
    /// relative to the parent; a null parent leaves it at the root, where local equals world.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Placed as in Make, on a primitive cube; the scale is local, so it multiplies with the
    /// parent's.
    /// </summary>
    static GameObject Cube(string name, Transform parent, Vector3 localPosition, Vector3 scale)
    {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        go.name = name;
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        go.transform.localScale = scale;
        return go;
    }

    static ParticleSystem Particles(string name, float lifetime, float speed, float duration)
    {
        // main is a struct, but as with Unity's module structs, setting its properties writes to
        // the particle system itself; every effect sits under the inactive holder as a template.
        ParticleSystem ps = Make(name, holder, Vector3.zero).AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.startLifetime = lifetime;
        main.startSpeed = speed;
        main.duration = duration;
        return ps;
    }

    static void BuildPrefabs()
    {
        GameObject prefabs = new GameObject("Prefabs");
        // The holder is made inactive before any prefab is added, so no prefab's components act as
        // a live object, and DontDestroyOnLoad keeps it and every prefab under it through scene
        // loads.
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        holder = prefabs.transform;

        deathFX = Particles("DeathFX", 0.5f, 0, 0.3f);
        touchFX = Particles("TouchFX", 0.5f, 0, 0.5f);
        areaFX = Particles("AreaFX", 1, 4, 1);
        bulletFX = Particles("BulletFX", 2, 8, 2);
        explodeFX = Particles("ExplodeFX", 1, 0, 0.5f);
        waveFX = Particles("WaveFX", 1, 10, 1);
        projectileExplosion = Particles("ProjectileExplosion", 0.5f, 0, 0.3f);

        // The enemy template: a tagged, rotation-locked cube whose EnemyController gets 30 health,
        // 10 base damage, four effects, and a health bar and name label under a child 1.5 above
        // its centre.
        enemyBase = Cube("Slime", holder, Vector3.zero, Vector3.one);
        enemyBase.tag = "Enemy";
        enemyBase.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        enemyBase.AddComponent<FreezePosYOnGroundTouch>();
        EnemyController ec = enemyBase.AddComponent<EnemyController>();
        ec.maxHealth = 30;
        ec.baseDamage = 10;
        ec.nameString = "Slime";
        ec.deathEffect = deathFX;
        ec.onTouchFX = touchFX;
        ec.AOEDamageFX = areaFX;
        ec.bulletFX = bulletFX;
        GameObject enemyUI = Make("EnemyUI", enemyBase.transform, new Vector3(0, 1.5f, 0));
        enemyUI.AddComponent<CanvasLookatCamera>();
        ec.healthbar = Make("HealthBar", enemyUI.transform, Vector3.zero).AddComponent<Image>();
        ec.nameUI = Make("Name", enemyUI.transform, new Vector3(0, 0.3f, 0)).AddComponent<Text>();

        // One object holds one component of each movement and attack type; BuildTown lists these
        // very components in the GameManager, and they live under the holder kept across loads.
        skillTypes = Make("SkillTypes", holder, Vector3.zero);
        skillTypes.AddComponent<EnemyMovementFollow>();
        skillTypes.AddComponent<EnemyMovementDart>();
        skillTypes.AddComponent<EnemyMovementZigZag>();
        skillTypes.AddComponent<EnemyAttackOnTouch>();
        skillTypes.AddComponent<EnemyAttackAOE>();
        skillTypes.AddComponent<EnemyAttackSingleProjectile>();

        GameObject proj = Cube("Projectile", holder, Vector3.zero, Vector3.one * 0.3f);
        // Gravity is off, so the projectile's Rigidbody does not pull it down.
        proj.AddComponent<Rigidbody>().useGravity = false;
        projectile = proj.AddComponent<BasicProjectile>();
        projectile.explosion = projectileExplosion;
        projectile.speed = 16.7f;

        // The block shield is a flat 2 by 2 by 0.3 cube and the sphere shield a collider of radius
        // 2; both carry ShieldRepel, and BuildPlayer hands them to the block and shield skills.
        blockShield = Cube("BlockShield", holder, Vector3.zero, new Vector3(2, 2, 0.3f));
        blockShield.AddComponent<ShieldRepel>();

        sphereShield = Make("SphereShield", holder, Vector3.zero);
        sphereShield.AddComponent<SphereCollider>().radius = 2;
        sphereShield.AddComponent<ShieldRepel>();
    }

    static void BuildMenu()
    {
        // Program.Click finds these two by the names Start and Quit and calls their component's
        // method, so renaming either breaks the menu commands.
        new GameObject("Start").AddComponent<Start>();
        new GameObject("Quit").AddComponent<Quit>();
    }

    static void BuildTown()
    {
        GameObject manager = new GameObject("GameManager");
        // GameManager and EvolutionManager share one object, which carries DontDestroyOnLoadScript
        // as the player root does; the player is built here, so it first exists with the Town.
        GameManager gm = manager.AddComponent<GameManager>();
        EvolutionManager evo = manager.AddComponent<EvolutionManager>();
        manager.AddComponent<DontDestroyOnLoadScript>();
        gm.playerControl = BuildPlayer();
        gm.enemyBases.Add(enemyBase);
        // The movement and attack lists each get three entries, in the order Follow, Dart, ZigZag
        // and OnTouch, AOE, SingleProjectile.
        gm.movementTypes.Add(skillTypes.GetComponent<EnemyMovementFollow>());
        gm.movementTypes.Add(skillTypes.GetComponent<EnemyMovementDart>());
        gm.movementTypes.Add(skillTypes.GetComponent<EnemyMovementZigZag>());
        gm.attackTypes.Add(skillTypes.GetComponent<EnemyAttackOnTouch>());
        gm.attackTypes.Add(skillTypes.GetComponent<EnemyAttackAOE>());
        gm.attackTypes.Add(skillTypes.GetComponent<EnemyAttackSingleProjectile>());
        gm.defaultEasyPool = 0;
        gm.defaultMediumPool = 2;
        gm.defaultHardPool = 4;
        // Each threshold list has three entries, as each staged object below has three stage
        // children.
        evo.townStageThresholds.AddRange(new[] { 0, 2, 4 });
        evo.vendorBuildThresholds.AddRange(new[] { 0, 1, 3 });
        evo.infoBuildThresholds.AddRange(new[] { 0, 1, 3 });
        evo.bgThresholds.AddRange(new[] { 0, 3, 6 });

        Make("PlayerSpawn", null, new Vector3(0, 0.5f, 0));

        Transform town = new GameObject("TownRoot").transform;
        // The ground is 1 high and centred at y -0.5, so its top is at y 0, below the player spawn
        // at 0.5.
        GameObject ground = Cube("TownGround", town, new Vector3(0, -0.5f, 0), new Vector3(120, 1, 120));
        ground.tag = "Ground";
        // The trigger is 4 by 2 by 2 centred at (0, 1, 14), so it spans x -2 to 2, y 0 to 2 and z
        // 13 to 15.
        GameObject entrance = Make("DungeonEntrance", town, new Vector3(0, 1, 14));
        BoxCollider gate = entrance.AddComponent<BoxCollider>();
        gate.isTrigger = true;
        gate.size = new Vector3(4, 2, 2);
        entrance.AddComponent<Teleporter>().destination = "Dungeon";
        GameObject vendors = Make("Vendors", town, new Vector3(-8, 0, 8));
        GameObject info = Make("Info", town, new Vector3(8, 0, -8));
        foreach (GameObject staged in new[] { ground, entrance, vendors, info })
        {
            // Ground, entrance, vendors and info each get empty children named 1, 2 and 3, all
            // left active here; Program's look lists them by those short names.
            for (int stage = 1; stage <= 3; stage++)
            {
                Make(stage.ToString(), staged.transform, Vector3.zero);
            }
        }
        GameObject houses = Make("Houses", town, new Vector3(0, 0, -25));
        // Only stage group 1 starts active, and every house starts inactive. House stage-i sits at
        // local x = 6i - 21, so i = 1 to 6 gives -15 to 15 in steps of 6, and z = -8 times the
        // stage; House 2-3 is at (-3, 2, -16) in Houses, which is at z -25, so at z -41 in the
        // world.
        for (int stage = 1; stage <= 3; stage++)
        {
            GameObject group = Make(stage.ToString(), houses.transform, Vector3.zero);
            group.SetActive(stage == 1);
            for (int i = 1; i <= 6; i++)
            {
                Cube("House " + stage + "-" + i, group.transform, new Vector3(i * 6 - 21, 2, -stage * 8), new Vector3(4, 4, 4)).SetActive(false);
            }
        }

        // One Text named ChatBox is shared by all three NPCs and found by that name in Program's
        // look.
        Text chat = new GameObject("ChatBox").AddComponent<Text>();
        BuildNPC("Vendor", new Vector3(-5, 0, 6), "Skill vendor: buys the next skill of a slot (Action1-4)", chat,
            "Welcome! Skills for sale.", "Action1 to Action4 buy the next skill of that slot.").AddComponent<SkillBuyer>();
        BuildNPC("Trainer", new Vector3(5, 0, 6), "Skill trainer: swaps the active skill of a slot (Action1-4)", chat,
            "Let me train you.", "Action1 to Action4 swap the skill of that slot.").AddComponent<SkillChanger>();
        // Seven counter names; each adds an info name, a description and a keeper dialogue line,
        // so the keeper's dialogue holds its two greeting lines first and then seven copies of the
        // same line.
        List<string> counters = new List<string> { "Follow", "Dart", "ZigZag", "Touch", "Area", "Shoot", "EnemiesDefeated" };
        GameObject keeper = BuildNPC("Keeper", new Vector3(0, 0, -6), "Info keeper: tells what you have learnt", chat,
            "Bring me knowledge.", "Defeat enemies, then talk to me.");
        NPCController keeperChat = keeper.GetComponent<NPCController>();
        InfoKeeper infoKeeper = keeper.AddComponent<InfoKeeper>();
        infoKeeper.inspectsToUnlock = 1;
        foreach (string counter in counters)
        {
            infoKeeper.infoName.Add(counter);
            infoKeeper.infoDesc.Add("you have met " + counter);
            keeperChat.dialogue.Add("Nothing known of this yet.");
        }
    }

    static GameObject BuildNPC(string name, Vector3 position, string description, Text chat, params string[] lines)
    {
        // A 2-high cube raised by 1, so its bottom rests at the given position's height.
        GameObject npc = Cube(name, null, position + new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        npc.tag = "NPC";
        SphereCollider range = npc.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = 1.5f;
        NPCController controller = npc.AddComponent<NPCController>();
        controller.nameString = name;
        controller.description = description;
        controller.chatBox = chat;
        controller.dialogue.AddRange(lines);
        GameObject nameUI = Make("Name", npc.transform, new Vector3(0, 1.5f, 0));
        controller.nameUI = nameUI.AddComponent<Text>();
        // The label starts hidden, so Program's look prints it as hidden until something shows it.
        nameUI.SetActive(false);
        return npc;
    }

    static GameObject BuildPlayer()
    {
        // The player and its UI share one root, which carries DontDestroyOnLoadScript; the object
        // returned is the Player child, not the root.
        GameObject root = new GameObject("PlayerRoot");
        root.AddComponent<DontDestroyOnLoadScript>();
        GameObject player = Make("Player", root.transform, Vector3.zero);
        player.tag = "Player";
        Rigidbody rb = player.AddComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezeRotation;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        Animator anim = player.AddComponent<Animator>();
        AddStates(anim);
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.anim = anim;
        pc.rb = rb;

        // The camera sits 2.5 up and 3 behind the player and turns toward the world point (0, 1,
        // 4), 4 ahead of the player while it is still at the origin.
        GameObject camera = Make("Main Camera", player.transform, new Vector3(0, 2.5f, -3));
        camera.tag = "MainCamera";
        camera.transform.LookAt(new Vector3(0, 1, 4));
        pc.cam = camera.AddComponent<Camera>();
        // Both hit boxes are created with their colliders disabled; the explode box has radius 4.
        Make("SlashHitBox", player.transform, new Vector3(0, 1, 1.2f)).AddComponent<BoxCollider>().enabled = false;
        SphereCollider blast = Make("ExplodeHitBox", player.transform, new Vector3(0, 1, 0)).AddComponent<SphereCollider>();
        blast.radius = 4;
        blast.enabled = false;
        Make("HitTrailLeft", player.transform, new Vector3(-0.6f, 1.2f, 0.5f));
        Make("HitTrailRight", player.transform, new Vector3(0.6f, 1.2f, 0.5f));

        // Only the slash is made enabled and goes in basicAttacks; every other skill starts
        // disabled and is put in one of the NA lists.
        PlayerAttackSlash slash = Skill<PlayerAttackSlash>(player, "SlashIcon", true);
        slash.damage = 15;
        pc.basicAttacks.Add(slash);
        PlayerAttackThrow toss = Skill<PlayerAttackThrow>(player, "ThrowIcon", false);
        toss.damage = 15;
        toss.proj = projectile;
        toss.projSpawnRight = Make("HandRight", player.transform, new Vector3(0.6f, 1.4f, 0.8f)).transform;
        toss.projSpawnLeft = Make("HandLeft", player.transform, new Vector3(-0.6f, 1.4f, 0.8f)).transform;
        pc.NAbasicAttacks.Add(toss);
        PlayerSpecialExplode explode = Skill<PlayerSpecialExplode>(player, "ExplodeIcon", false);
        explode.damage = 20;
        explode.explosionFX = explodeFX;
        pc.NAspecialAttacks.Add(explode);
        PlayerSpecialWave wave = Skill<PlayerSpecialWave>(player, "WaveIcon", false);
        wave.damage = 10;
        wave.wave = waveFX;
        pc.NAspecialAttacks.Add(wave);
        PlayerUtilityBlock block = Skill<PlayerUtilityBlock>(player, "BlockIcon", false);
        block.blockShield = blockShield;
        block.rotationOrigin = Make("BlockOrigin", player.transform, new Vector3(0, 1, 0)).transform;
        pc.NAdefenseUtilities.Add(block);
        PlayerUtilityShield shield = Skill<PlayerUtilityShield>(player, "ShieldIcon", false);
        shield.shield = sphereShield;
        pc.NAdefenseUtilities.Add(shield);
        // Skill returns the new component, and GetComponent finds that same one, since each skill
        // type is added once.
        Skill<PlayerUtilityHeal>(player, "HealIcon", false).killsNeeded = 2;
        pc.NAsupportUtilities.Add(player.GetComponent<PlayerUtilityHeal>());
        Skill<PlayerUtilityFlask>(player, "FlaskIcon", false).flaskCharges = 2;
        pc.NAsupportUtilities.Add(player.GetComponent<PlayerUtilityFlask>());
        player.AddComponent<AnimationEventFunctions>();

        GameObject ui = Make("UI", root.transform, Vector3.zero);
        PlayerUIManager uiManager = ui.AddComponent<PlayerUIManager>();
        uiManager.health = Make("Health", ui.transform, Vector3.zero).AddComponent<Image>();
        uiManager.ability1 = Make("Ability1", ui.transform, Vector3.zero).AddComponent<Image>();
        uiManager.ability2 = Make("Ability2", ui.transform, Vector3.zero).AddComponent<Image>();
        uiManager.ability3 = Make("Ability3", ui.transform, Vector3.zero).AddComponent<Image>();
        uiManager.ability4 = Make("Ability4", ui.transform, Vector3.zero).AddComponent<Image>();
        uiManager.inspectDisplay = Make("Inspect", ui.transform, Vector3.zero).AddComponent<Text>();
        pc.uiManager = uiManager;

        // Every object under the root, inactive ones included, goes on layer 8.
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = 8;
        }
        return player;
    }

    /// <summary>
    /// Adds the skill, gives it a new sprite whose name is the icon string, and sets enabled from
    /// owned.
    /// </summary>
    static T Skill<T>(GameObject player, string icon, bool owned) where T : PlayerAttacksBase
    {
        T skill = player.AddComponent<T>();
        skill.UIsprite = new Sprite { name = icon };
        skill.enabled = owned;
        return skill;
    }

    // The player's animator controller: layer, state, the bool that starts it, its length and its
    // animation events.
    static void AddStates(Animator anim)
    {
        // Layers 0 to 3 get states, so the animator steps four layers; layer 0 holds one state and
        // layers 1 to 3 two each. The slash lasts 0.5 s with events at 0.05, 0.2 and 0.4.
        anim.AddState(0, "Slash Attack 1", "slashAttack1", 0.5f,
            Event(0.05f, "EnableTrail", "right"), Event(0.2f, "SlashAttack", null), Event(0.4f, "DisableTrail", "right"));
        anim.AddState(1, "Throw Attack Right", "throwAttack1", 0.6f,
            Event(0.1f, "SetAttacking", null), Event(0.3f, "ThrowAttack", "right"), Event(0.5f, "UnsetAttacking", null));
        anim.AddState(1, "Throw Attack Left", "throwAttack2", 0.6f,
            Event(0.1f, "SetAttacking", null), Event(0.3f, "ThrowAttack", "left"), Event(0.5f, "UnsetAttacking", null));
        anim.AddState(2, "Block Hold", "blockHold", 0.3f, Event(0.1f, "BlockUp", null));
        anim.AddState(2, "Shield Hold", "shieldHold", 0.3f, Event(0.1f, "ShieldUp", null));
        anim.AddState(3, "Special Explode", "specialExplode", 0.5f, Event(0.2f, "Explode", null));
        anim.AddState(3, "Special Wave", "specialWave", 0.5f, Event(0.2f, "Wave", null));
    }

    static AnimationEvent Event(float time, string function, string argument)
    {
        return new AnimationEvent { time = time, functionName = function, stringParameter = argument };
    }

    static void BuildDungeon()
    {
        GameObject map = new GameObject("Map");
        Generator generator = map.AddComponent<Generator>();
        // This overview camera is named MainCamera but keeps the default tag, so Camera.main,
        // which looks for the MainCamera tag, does not return it.
        GameObject overview = Make("MainCamera", null, new Vector3(0, 150, 0));
        overview.transform.LookAt(Vector3.zero);
        overview.AddComponent<Camera>();
        Make("PlayerSpawn", null, new Vector3(0, 5, 0));
        GameObject catcher = Make("UnderFloor", null, Vector3.zero);
        catcher.AddComponent<BoxCollider>().isTrigger = true;
        catcher.AddComponent<DungeonUnderFloorScript>();
        // The under-floor trigger starts inactive and is handed to the Generator as its
        // currentFloor.
        catcher.SetActive(false);
        generator.currentFloor = catcher;
    }
}
