/*
 * Builds the objects the game's scripts need, in code: a controller object that also carries the
 * music and the canvas, a sky with meshes, lights and colour textures, a player, three animals,
 * two pickups, a game camera, a scrolling menu camera and a banner. Each object gets the
 * components and fields its script reads. The private helpers repeat the common setup: a network
 * view with an owner, a parented child, a light with a sound source, a three-pixel day gradient,
 * an animal's stats and a pickup's item.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// What the game's scene holds, built in code in place of the engine's scene file; the art is blank
/// placeholders of one colour.
/// </summary>
public class GameScene
{
    public GameController gController;
    public CanvasController canvas;
    public MobileSkySystem sky;
    public PlayerController player;
    public AnimalController wolf, deer, bigfoot;
    public PickupController trap, meat;
    public Camera camera;
    public CameraScroll menuCamera;
    public Banner banner;

    public GameScene()
    {
        GameObject game = Networked("GameController", true, 0);
        // PlayerController.Start finds the controller with
        // FindGameObjectWithTag("GameController"), so this tag has to be set on this object.
        game.tag = "GameController";
        gController = game.AddComponent<GameController>();
        game.AddComponent<AudioSource>().clip = new AudioClip("night music");
        canvas = game.AddComponent<CanvasController>();
        canvas.bigfootBar = new GameObject("BigfootBar").AddComponent<Image>();
        canvas.bigfootHpBar = new GameObject("BigfootHpBar");
        // The creature's health bar starts hidden.
        canvas.bigfootHpBar.SetActive(false);
        canvas.winLayer = new GameObject("WinLayer").AddComponent<CanvasGroup>();
        // The win layer starts at alpha 0, inactive, with its Button disabled, so nothing on it
        // can be pressed before it fades in.
        canvas.winLayer.alpha = 0;
        canvas.winLayer.gameObject.AddComponent<Button>().enabled = false;
        canvas.winLayer.gameObject.SetActive(false);
        // The canvas controller sits on the controller's own object, and the controller reaches it
        // through cController.
        gController.cController = canvas;

        sky = new GameObject("Sky").AddComponent<MobileSkySystem>();
        sky.clearSkyMesh = Child("ClearSky", sky.transform);
        sky.clearSkyMesh.gameObject.AddComponent<Renderer>();
        sky.cloudsMesh = Child("Clouds", sky.transform);
        sky.cloudsMesh.gameObject.AddComponent<Renderer>();
        sky.sunDirectLight = SkyLight("Sun");
        sky.moonDirectLight = SkyLight("Moon");
        sky.sunBillboard = new GameObject("SunBillboard").transform;
        sky.moonBillboard = new GameObject("MoonBillboard").transform;
        sky.morningSky = Plain(new Color(0.9f, 0.7f, 0.5f));
        sky.afternoonSky = Plain(new Color(0.5f, 0.7f, 1f));
        sky.eveningSky = Plain(new Color(0.8f, 0.4f, 0.3f));
        sky.nightSky = Plain(new Color(0.05f, 0.05f, 0.15f));
        sky.sunColorGradient = Gradient(new Color(0.1f, 0.1f, 0.2f, 0), new Color(1, 0.95f, 0.8f));
        sky.customAmbientLight = Gradient(new Color(0.1f, 0.1f, 0.2f), new Color(0.7f, 0.7f, 0.7f));
        sky.customFogColor = Gradient(new Color(0.05f, 0.05f, 0.1f), new Color(0.6f, 0.7f, 0.8f));
        sky.customCloudsTint = Gradient(new Color(0.2f, 0.2f, 0.3f, 0), new Color(1, 1, 1));
        // A short day, so that a run of a few minutes sees the night.
        sky.dayInterval = 120;
        // GameController.Start sets skyController.started, so this link must be in place before
        // that Start runs.
        gController.skyController = sky;

        // Owner 1, but still marked as this client's, so PlayerController.Start registers it as
        // gController.myPlayer, not otherPlayer.
        GameObject body = Networked("Player", true, 1);
        body.tag = "Player";
        body.AddComponent<SphereCollider>();
        body.AddComponent<AudioSource>();
        player = body.AddComponent<PlayerController>();
        player.fxs = new[] { new AudioClip("step"), new AudioClip("hurt"), new AudioClip("roar heard") };

        // After the position come predator, bigfoot, hp, walk speed, run speed, attack damage and
        // echo radius. The deer, not a predator and with 0 damage, is the only prey.
        wolf = Animal("Wolf", new Vector3(30, 0, 0), true, false, 40, 2, 6, 15, 30);
        deer = Animal("Deer", new Vector3(-12, 0, 0), false, false, 5, 2, 7, 0, 20);
        // Starts 120 units down the negative z axis. It is the only animal tagged "Bigfoot"; the
        // other two are tagged "Animal".
        bigfoot = Animal("Bigfoot", new Vector3(0, 0, -120), true, true, 100, 3, 8, 30, 40);
        Child("Body", bigfoot.transform).gameObject.AddComponent<SkinnedMeshRenderer>();
        Child("Head", bigfoot.transform).gameObject.AddComponent<SkinnedMeshRenderer>();

        // Along the player's facing, where the deer flees.
        trap = Pickup("Trap", new Vector3(-12, 0, 3), 1, Item.ItemType.Trap, 1);
        // The trap is made with value 1, which Item treats as armed, and the driver reports it
        // sprung once the value reaches 0. Keep ids 1 and 2 distinct, because DestroyPickup
        // destroys every pickup whose id matches.
        Child("TrapJaws", trap.transform).gameObject.AddComponent<Animator>();
        // On the wolf's way to the player.
        meat = Pickup("Meat", new Vector3(15, 0, 0), 2, Item.ItemType.Meat, 0);

        camera = new GameObject("Camera").AddComponent<Camera>();
        camera.gameObject.AddComponent<CamSetting>();
        menuCamera = new GameObject("MenuCamera").AddComponent<CameraScroll>();
        // Starts at x = 100. The driver reports a wrap whenever this x is lower than it was on the
        // previous frame.
        menuCamera.transform.position = new Vector3(100, 5, -10);
        // The menu camera faces back along the valley, so its left is +x.
        menuCamera.transform.eulerAngles = new Vector3(0, 180, 0);
        // The driver sets this slider to 4 after 30 simulated seconds.
        menuCamera.speedSlider = new GameObject("SpeedSlider").AddComponent<Slider>();
        banner = new GameObject("Banner").AddComponent<Banner>();
    }

    /// <summary>
    /// Creates a named object with a network view whose isMine and ownerId are given. It is used
    /// for the controller, the player and each animal.
    /// </summary>
    static GameObject Networked(string name, bool mine, int owner)
    {
        GameObject go = new GameObject(name);
        PhotonView view = go.AddComponent<PhotonView>();
        view.isMine = mine;
        view.ownerId = owner;
        return go;
    }

    /// <summary>
    /// Creates an empty object and sets its parent. The stub's parent setter keeps the child's
    /// world position, rotation and scale.
    /// </summary>
    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    /// <summary>
    /// The sun and the moon each get a Light and an AudioSource on one object, and the sky receives
    /// that object's transform.
    /// </summary>
    static Transform SkyLight(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Light>();
        go.AddComponent<AudioSource>();
        return go.transform;
    }

    /// <summary>
    /// All three pixels hold the same colour, so any sample reads that colour.
    /// </summary>
    static Texture2D Plain(Color color) => Gradient(color, color);

    // Three pixels wide, read left to right across the day: night at both ends, day in the middle.
    static Texture2D Gradient(Color night, Color day)
    {
        // With the stub's bilinear sampling, u = 0.5 gives x = 1.0 and reads the middle pixel, the
        // day colour. u = 0 gives x = -0.5 and blends pixel 2 (wrapped) with pixel 0, both night.
        // u = 0.25 gives x = 0.25, a quarter of the way from night to day.
        Texture2D texture = new Texture2D(3, 1);
        texture.SetPixels(new[] { night, day, night });
        return texture;
    }

    /// <summary>
    /// Every animal gets a network view with owner 0, a nav agent, an animator, a sound source, two
    /// sphere colliders, one growl clip and one meat item of value 1; only the arguments differ.
    /// </summary>
    static AnimalController Animal(string name, Vector3 position, bool predator, bool bigfoot, float hp, float walk, float run, float damage, float echo)
    {
        GameObject go = Networked(name, true, 0);
        go.tag = bigfoot ? "Bigfoot" : "Animal";
        go.transform.position = position;
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        AnimalController animal = go.AddComponent<AnimalController>();
        animal.mainCollider = go.AddComponent<SphereCollider>();
        animal.deadCollider = go.AddComponent<SphereCollider>();
        // The second collider starts disabled, so at spawn only mainCollider is active.
        animal.deadCollider.enabled = false;
        animal.fxs = new[] { new AudioClip(name + " growl") };
        animal.meat = new Item { type = Item.ItemType.Meat, value = 1 };
        animal.predator = predator;
        animal.bigfoot = bigfoot;
        animal.currHp = hp;
        animal.walkSpeed = walk;
        animal.runSpeed = run;
        animal.attackDamage = damage;
        // These attack and echo-delay settings are the same for all three animals.
        animal.attackHight = 1;
        animal.attackRange = 1.5f;
        animal.attackRadius = 1.5f;
        animal.distanceToTarget = 2;
        animal.echoRadius = echo;
        animal.echoDelay = 1;
        return animal;
    }

    public static PickupController Pickup(string name, Vector3 position, int id, Item.ItemType type, int value)
    {
        GameObject go = new GameObject(name);
        // DestroyPickup searches by this tag, so a pickup without it can't be removed through that
        // RPC.
        go.tag = "Pickup";
        go.transform.position = position;
        go.AddComponent<SphereCollider>();
        PickupController pickup = go.AddComponent<PickupController>();
        pickup.pickupId = id;
        pickup.item = new Item { type = type, value = value };
        return pickup;
    }
}
