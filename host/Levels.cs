/*
 * Build runs from a sceneLoaded handler and picks a builder by scene name. Each builder first
 * calls Player for the floor, camera and cat. It then creates the level's objects through small
 * helpers that place an object, give it a box collider resting on its origin, add an AudioSource
 * whose clip is only a name, or make a RectTransform UI node. Last, it assigns the scripts' public
 * fields to those objects. Coordinates passed with a parent are local to that parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scenes Level1 and Level2 in code when SceneManager loads them: every script of src/ on
/// its own object, named for the commands, with its fields wired as the inspector would set them. No
/// art: the floor top is at y = 0.28, where the cat stands.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Only the scene name selects a builder; a scene with any other name gets no objects.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Level1") { Level1(); }
        else if (scene.name == "Level2") { Level2(); }
    }

    static void Level1()
    {
        // The respawn point that GameManager.Stage2 uses.
        PlayerMovement player = Player(-2.0976164f, -2.8891902f);
        var manager = Make("GameManager", 0, 0, 0).AddComponent<GameManager>();
        // With a PlayerInput here too, the input stub sends each newly pressed action as an
        // On<Action> message to the manager's object as well as to the cat.
        manager.gameObject.AddComponent<PlayerInput>();
        manager.player = player;
        manager.mainMusic = Sound(manager.gameObject, "mainMusic", true);
        // MainMenu is the only menu created active; the other menus and the HUD stay hidden until
        // a script shows them.
        manager.mainMenu = Ui("MainMenu", true);
        manager.deathMenu = Ui("DeathMenu");
        manager.deathMusic = Sound(manager.deathMenu, "deathMusic", true);
        manager.pauseMenu = Ui("PauseMenu");
        manager.winMenu = Ui("WinMenu");
        manager.HUD = Ui("HUD");
        // The counters are active themselves but sit under the inactive HUD, so they show only
        // with it; deathCounter keeps the GameObject, not the text component.
        manager.livesCollected = Text("LivesCollected", manager.HUD);
        manager.deathCounter = Text("DeathCounter", manager.HUD).gameObject;

        var tutorial = Ui("Tutorial").AddComponent<Tutorial>();
        manager.tutorial = tutorial.gameObject;
        tutorial.player = player;
        tutorial.prompt1 = Ui("MovePrompt");
        tutorial.prompt2 = Ui("DashHint");
        tutorial.playerGuide = Ui("Guide");
        // Hidden pushes the guide 1000 units below its anchor, so it stays active but off screen.
        tutorial.guideRect = Hidden(tutorial.playerGuide);
        tutorial.jumps.Add(Prompt("JumpPrompt", -4, 2, 1).gameObject);
        tutorial.jumps.Add(Prompt("HighJumpPrompt", -2, 2, 2).gameObject);
        tutorial.jumps.Add(Prompt("DashPrompt", 2, 2, 3).gameObject);
        // Make creates the prompts active, so they are switched off here after being listed.
        foreach (GameObject jump in tutorial.jumps) { jump.SetActive(false); }

        // Life returns inactive pickups, here at (0, 4), (-6, 0) and (6, 0) in x and z.
        manager.lives.Add(Life("Life1", 0, 4));
        manager.lives.Add(Life("Life2", -6, 0));
        manager.lives.Add(Life("Life3", 6, 0));

        var chest = Make("Chest", 6, 0.25f, 6).AddComponent<MagicAttack>();
        manager.chestAttack = chest;
        chest.player = player.transform;
        chest.particles = chest.gameObject.AddComponent<ParticleSystem>();
        chest.chestLight = chest.gameObject.AddComponent<Light>();
        Sound(chest.gameObject, "chestAttack");
        chest.attack_indicator = Make("AttackIndicator", 0, 0, 0, chest.transform);

        // The blade hangs 1.2 behind the pivot and swings down onto the cat at (8, -6).
        var axe = Make("Axe", 8, 1.5f, -6).AddComponent<AxeAttack>();
        manager.axeAttack = axe;
        axe.player = player.transform;
        axe.axeLight = axe.gameObject.AddComponent<Light>();
        axe.detectionRadius = 2.5f;
        axe.rotationSpeed = 3;
        // If the axe reaches 270 degrees about x, the blade offset (0, 0, -1.2) turns to (0, -1.2,
        // 0), which puts it at y = 0.3 under a pivot at 1.5.
        axe.targetRotation = new Vector3(270, 0, 0);
        Sound(axe.gameObject, "swoosh");
        // Box first centres the collider at half its height. Moving the centre to the blade offset
        // must therefore come after the call.
        Box(axe.gameObject, new Vector3(0.4f, 0.4f, 0.4f), true).center = new Vector3(0, 0, -1.2f);

        var tentacle = Make("Tentacle", -8, 0.28f, 6).AddComponent<Tentacle>();
        manager.tentacle = tentacle;
        tentacle.player = player.transform;
        tentacle.animator = tentacle.gameObject.AddComponent<Animator>();
        tentacle.tentacle = Make("TentacleArm", 0, 0, 0, tentacle.transform).transform;
        Sound(tentacle.gameObject, "tentacle");
        Box(tentacle.gameObject, new Vector3(2, 2, 2), true);

        var killBox = Make("KillBox", -8, 0.28f, -8).AddComponent<KillBox>();
        killBox.player = player;
        Box(killBox.gameObject, new Vector3(1, 0.5f, 1), true);

        var pad = Make("LaunchPad", 0, 0.28f, -8).AddComponent<Yeet>();
        pad.player = player.body;
        pad.direction = new Vector3(0, 1, 1);
        pad.force = 5;
        Box(pad.gameObject, new Vector3(1, 0.2f, 1), true);

        Carried("Box", -4, -6);
        Prop("Prop1", 3, 0.28f, -4);
        // Prop1's collider is 0.5 high from y = 0.28, so Prop2 at 0.78 starts resting on top of
        // it.
        Prop("Prop2", 3, 0.78f, -4);
    }

    static void Level2()
    {
        Player(0, -3);
        var music = Sound(Make("Music", 0, 0, 0), "level2Music", true);
        var manager = Make("Cauldron", 0, 0.28f, 2).AddComponent<Level2Manager>();
        manager.gameObject.AddComponent<PlayerInput>();
        Sound(manager.gameObject, "splash");
        Box(manager.gameObject, new Vector3(1.2f, 1, 1.2f), true);
        manager.mainMusic = music;
        manager.winScreen = Ui("WinScreen");
        manager.deathText = Text("DeathText", manager.winScreen);
        manager.loseScreen = Ui("LoseScreen");
        Sound(manager.loseScreen, "deathMusic", true);
        manager.pauseMenu = Ui("PauseMenu");
        manager.life = Life("Life", 0, 2);

        // The contents float 0.72 above the floor top. They, not the manager, become
        // manager.cauldron.
        var contents = Make("CauldronContents", 0, 1, 2).AddComponent<CauldronBubbles>();
        manager.cauldron = contents.gameObject;
        contents.center = contents.transform;
        contents.radius = 0.5f;
        // A prefab is not in play: it sits under an inactive holder, and its clones at the root.
        contents.bubble = Make("Bubble", 0, 0, 0, Make("Prefabs", 0, 0, 0, active: false).transform);
        // The template is active itself but inactive in the hierarchy, because its Prefabs holder
        // is inactive.
        contents.bubble.AddComponent<Bubble>();

        // The required list has three names; sock is built below as a fourth carried item but left
        // out of it.
        manager.ingredients.AddRange(new[] { "frog", "mushroom", "eyeball" });
        foreach (var (name, x) in new[] { ("frog", -4f), ("mushroom", -2f), ("eyeball", 2f), ("sock", 4f) })
        {
            // Carried gets the capitalized name, so the frog's object is Frog with a FrogPrompt
            // child. The Ingredient goes on the carried body itself.
            Carried(char.ToUpper(name[0]) + name.Substring(1), x, -1).AddComponent<Ingredient>().name = name;
        }
    }

    /// <summary>The cat, the camera behind it and the floor, the same in both levels.</summary>
    static PlayerMovement Player(float x, float z)
    {
        // Box would centre the floor at +0.5. At -0.5 the 1-unit slab spans y = -0.72 to 0.28, so
        // its top is the floor top.
        Box(Make("Floor", 0, 0.28f, 0), new Vector3(40, 1, 40), false).center = new Vector3(0, -0.5f, 0);

        var camera = Make("Main Camera", x, 3.28f, z - 5);
        // The tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        camera.AddComponent<Camera>();
        var track = camera.AddComponent<CameraTrack>();
        track.profile = new VolumeProfile { name = "Profile" };
        track.profile.components.Add(new DepthOfField());

        var cat = Make("Player", x, 0.28f, z);
        // Scripts can find the cat by this tag; the host finds it by the object name Player.
        cat.tag = "Player";
        track.player = cat.transform;
        var player = cat.AddComponent<PlayerMovement>();
        cat.AddComponent<Animator>();
        player.body = cat.AddComponent<Rigidbody>();
        Box(cat, new Vector3(0.3f, 0.3f, 0.5f), false);
        player.audio = cat.AddComponent<AudioSource>();
        player.walkSound = new AudioClip { name = "walk" };
        var sounds = cat.AddComponent<CatSoundManager>();
        for (int i = 1; i <= 3; i++) { sounds.meows.Add(new AudioClip { name = "meow" + i }); }
        cat.AddComponent<PlayerInput>();
        player.mainCamera = camera.GetComponent<Camera>();
        player.holdPoint = Make("HoldPoint", 0, 0.4f, 0.6f, cat.transform).transform;
        return player;
    }

    static GameObject Life(string name, float x, float z)
    {
        var life = Make(name, x, 0.28f, z, active: false).AddComponent<CatLives>();
        life.particles = life.gameObject.AddComponent<ParticleSystem>();
        life.popup = Ui(name + "Popup");
        // Hidden returns the popup's RectTransform, so the Popup script goes on the same
        // off-screen popup object.
        Hidden(life.popup).gameObject.AddComponent<Popup>();
        Box(life.gameObject, new Vector3(0.5f, 0.5f, 0.5f), true);
        return life.gameObject;
    }

    /// <summary>A trigger that grants jump mode 1, 2 or 3 (0: a pickup prompt), with its text
    /// turned to the camera.</summary>
    static PromptTrigger Prompt(string name, float x, float z, int mode, Transform parent = null)
    {
        var trigger = Make(name, x, 0.28f, z, parent).AddComponent<PromptTrigger>();
        // Exactly one flag is true for modes 0 to 3; any other mode leaves all four false.
        trigger.jumpPrompt1 = mode == 1;
        trigger.jumpPrompt2 = mode == 2;
        trigger.jumpPrompt3 = mode == 3;
        trigger.pickUpPrompt = mode == 0;
        Box(trigger.gameObject, Vector3.one, true);
        // The text child is 1 unit above the trigger and starts inactive.
        trigger.prompt = Make(name + "Text", 0, 1, 0, trigger.transform, false);
        trigger.prompt.AddComponent<FaceCamera>();
        return trigger;
    }

    /// <summary>A body to carry, with its Pickup and pickup prompt on a child, as Pickup expects.</summary>
    static GameObject Carried(string name, float x, float z)
    {
        var item = Make(name, x, 0.28f, z);
        item.AddComponent<Rigidbody>();
        Box(item, new Vector3(0.3f, 0.3f, 0.3f), false);
        var prompt = Prompt(name + "Prompt", 0, 0, 0, item.transform);
        prompt.angleRange = 360;
        // Pickup goes on the prompt child, not on the body it carries.
        prompt.gameObject.AddComponent<Pickup>();
        return item;
    }

    static void Prop(string name, float x, float y, float z)
    {
        var prop = Make(name, x, y, z);
        prop.AddComponent<Rigidbody>();
        Box(prop, new Vector3(0.5f, 0.5f, 0.5f), false);
        Sound(prop, "thud");
        prop.AddComponent<PhysicsProp>();
    }

    static GameObject Make(string name, float x, float y, float z, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the scene root. false keeps x, y and z as local
        // coordinates instead of converting them.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>A screen-space object, hidden until a script shows it.</summary>
    static GameObject Ui(string name, bool active = false)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        return go;
    }

    static RectTransform Hidden(GameObject ui)
    {
        // The cast holds only for objects made by Ui; a plain Make object would throw an
        // InvalidCastException.
        var rect = (RectTransform)ui.transform;
        rect.anchoredPosition = new Vector2(0, -1000);
        return rect;
    }

    static TextMeshProUGUI Text(string name, GameObject parent)
    {
        var text = Ui(name, true).AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(parent.transform);
        // Starting at "0" gives the host a value to compare, so the first change to a counter
        // prints.
        text.text = "0";
        return text;
    }

    /// <summary>Sizes the collider from the object's base up.</summary>
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        // With the centre at half the height the collider rises from the origin: a height of 1
        // spans 0 to 1 locally.
        box.center = new Vector3(0, size.y / 2, 0);
        box.isTrigger = trigger;
        return box;
    }

    static AudioSource Sound(GameObject go, string clip, bool playOnAwake = false)
    {
        var source = go.AddComponent<AudioSource>();
        // The clip carries only a name, which the host prints when the source starts.
        source.clip = new AudioClip { name = clip };
        source.playOnAwake = playOnAwake;
        return source;
    }
}
