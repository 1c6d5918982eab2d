/*
 * Builds a small test scene in code and then drives it with scripted input. The constructor clears
 * the engine loop, then creates each object with its colliders, tags and layers. It also fills in
 * the scripts' fields, private serialized ones through reflection, before any frame runs, so every
 * Start already sees them. Run turns one text line into held names, axis values and a frame count,
 * feeds Input once and steps the loop that many times. The public fields keep references that the
 * host reads back after each line to report the scene's state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The level the editor would hold, built in code, with each script's inspector values set.
public class Level
{
    /// <summary>
    /// Layer numbers; the masks below are built as 1 &lt;&lt; layer, and a leading 1 adds layer 0,
    /// which plain objects get from Make's default.
    /// </summary>
    public const int ClimbableLayer = 6, CoverLayer = 7, PlayerLayer = 3;
    public readonly GameObject Player, PlayerBody, Camera, DeathPanel, CrossHair, Enemy, Hostage, LooseCrate, WallCameraModel, TurretModel;
    public readonly GameManager Manager;
    public readonly WallCamera WallCamera;
    public readonly GameObject[] Weapons;

    public Level()
    {
        // This must come first: every new GameObject registers itself with the engine loop, so
        // clearing later would drop this level's objects. It also resets Time.time to 0.
        EngineLoop.Clear();
        // A 60 by 1 by 60 box centred at y -0.5 puts the floor's top face at y 0.
        Box(Make("Floor", new Vector3(0, -0.5f, 0)), new Vector3(60, 1, 60));
        Manager = Make("Manager", default, tag: "Manager").AddComponent<GameManager>();

        Player = Make("Player", default, tag: "Player", layer: PlayerLayer);
        var controller = Player.AddComponent<CharacterController>();
        // With centre y 1 and height 1.9, the collider box spans y 0.05 to 1.95 above the pivot,
        // so a player at y 0 stands 0.05 clear of the floor.
        controller.height = 1.9f;
        controller.center = new Vector3(0, 1, 0);
        controller.radius = 0.3f;
        var movement = Player.AddComponent<CharacterMovementScript>();
        // 1 | 1 << 6 is 65: ground is layer 0, where the floor is, or the climbable layer, where
        // the crate is.
        movement.groundLayer = 1 | 1 << ClimbableLayer;
        movement.climbDistance = 1.5f;
        movement.climbLayer = 1 << ClimbableLayer;
        movement.coverDistance = 1;
        movement.coverLayer = 1 << CoverLayer;
        movement.carryBody = Child(Player, "CarryBody", new Vector3(0, 1.6f, 0)).transform;
        Child(Player, "GroundCheck", new Vector3(0, 0.1f, 0), "GroundCheck");
        Child(Player, "Interact", new Vector3(0, 1, 0.2f), "interect");
        var health = Player.AddComponent<Health>();
        Serialized(health, "maxHealth", 20);
        // The chained assignment also keeps the panel in DeathPanel so the host can print whether
        // it is active.
        health.deathPanel = DeathPanel = Make("DeathPanel", default);
        Player.AddComponent<PlayerFieldOfView>();

        // A root object, not a child of Player, so its transform does not follow the player.
        PlayerBody = Make("PlayerBody", default, tag: "PlayerBody");
        PlayerBody.AddComponent<Animator>();
        Make("EnemyAimTarget", default, tag: "EnemyAimTarget");

        var bullet = Make("Bullet", default, tag: "Bullet");
        bullet.AddComponent<Rigidbody>();
        // Taken out of the scene list, so the template itself never updates, collides or turns up
        // in tag lookups. Copies made from it with Instantiate register as live objects.
        EngineLoop.MakePrefab(bullet);
        var shooting = Child(Player, "Shooting", default).AddComponent<PlayerShooting>();
        CrossHair = Make("CrossHair", default);
        CrossHair.AddComponent<Image>();
        shooting.crossHair = CrossHair;
        shooting.bulletCounter = Make("BulletCounter", default).AddComponent<TextMeshProUGUI>();
        // Pistol: semi-automatic, rate 0, 12 rounds in magazines of 6, 25 damage. Rifle: full auto
        // at rate 0.1, 60 rounds, 30 a magazine, 10 damage. Against the enemy's 50 health,
        // Enemy.TakeDamage(25) twice, or TakeDamage(10) five times, reaches 0.
        shooting.weapons = Weapons = new[]
        {
            Weapon(shooting, "Pistol", false, 0, 12, 6, 25, bullet),
            Weapon(shooting, "Rifle", true, 0.1f, 60, 30, 10, bullet),
        };

        Camera = Make("Main Camera", new Vector3(0, 1.6f, -3), tag: "MainCamera");
        Camera.AddComponent<UnityEngine.Camera>();
        var cam = Camera.AddComponent<playerCamera>();
        cam.aimFov = 40;
        cam.tpsFov = 60;
        cam.lookCamTarget = Child(Player, "LookTarget", new Vector3(0, 1.6f, 0)).transform;
        cam.crouchLookCamTarget = Child(Player, "CrouchLookTarget", new Vector3(0, 1, 0)).transform;
        cam.crawlLookCamTarget = Child(Player, "CrawlLookTarget", new Vector3(0, 0.5f, 0)).transform;
        cam.aimCamTarget = Child(Player, "AimTarget", new Vector3(0.5f, 1.6f, -1)).transform;
        cam.crouchAimCamTarget = Child(Player, "CrouchAimTarget", new Vector3(0.5f, 1, -1)).transform;
        cam.crawlingAimCamTarget = Child(Player, "CrawlAimTarget", new Vector3(0.5f, 0.5f, -1)).transform;
        // 1 + 64 + 128 = 193: plain, climbable and cover objects, but not the player's layer 3.
        cam.collisionLayer = 1 | 1 << ClimbableLayer | 1 << CoverLayer;
        // The host prints this material's _DissolveAmount, which reads 0 until something sets it.
        cam.mat = PlayerBody.AddComponent<Renderer>();

        // Spans x -5 to -3, y 0 to 1, z 2 to 4. Its layer makes it both ground and a climb target
        // for the player's masks.
        Box(Make("Crate", new Vector3(-4, 0, 3), layer: ClimbableLayer), new Vector3(2, 1, 2), new Vector3(0, 0.5f, 0));
        // Pivot y 0.5 plus centre 0.5 puts the 2-high wall from y 0 to 2.
        Box(Make("CoverWall", new Vector3(4, 0.5f, 3), tag: "Cover", layer: CoverLayer), new Vector3(2, 2, 0.3f), new Vector3(0, 0.5f, 0));
        Hostage = Make("Hostage", new Vector3(8, 0, 3), tag: "Hostage");
        Box(Hostage, new Vector3(0.6f, 1.8f, 0.6f), new Vector3(0, 0.9f, 0));
        Enemy = Make("Enemy", new Vector3(0, 0, 10), tag: "Enemy");
        Box(Enemy, new Vector3(1.2f, 1.7f, 0.6f), new Vector3(0, 0.85f, 0));
        Serialized(Enemy.AddComponent<Enemy>(), "maxHealth", 50);
        // At local y 1.9 with no parent rotation, the 0.4-high head box spans y 1.7 to 2.1, just
        // above the body box's top at 1.7.
        Box(Child(Enemy, "Head", new Vector3(0, 1.9f, 0), "EnemyPart"), new Vector3(1, 0.4f, 0.6f));
        LooseCrate = Make("LooseCrate", new Vector3(-8, 0, 10));
        Box(LooseCrate, new Vector3(1.5f, 2, 1.5f), new Vector3(0, 1, 0));
        // The Rigidbody moves the crate by its velocity each frame and lets it set off triggers,
        // which react only to character controllers and bodies.
        LooseCrate.AddComponent<Rigidbody>();

        WallCameraModel = Make("WallCamera", new Vector3(-14, 3, -2));
        Box(WallCameraModel, new Vector3(0.4f, 0.4f, 0.6f));
        // Local (0, -2, 5) from the model at (-14, 3, -2) puts the view at (-14, 1, 3). Its 6 by 4
        // by 8 trigger spans x -17 to -11, y -1 to 3, z -1 to 7.
        var view = Child(WallCameraModel, "View", new Vector3(0, -2, 5));
        Box(view, new Vector3(6, 4, 8)).isTrigger = true;
        WallCamera = view.AddComponent<WallCamera>();
        // -1 has every bit set, so all layers are in the mask.
        WallCamera.mask = -1;
        Serialized(WallCamera, "startRight", true);

        TurretModel = Make("Turret", new Vector3(14, 1, -2));
        Box(TurretModel, new Vector3(0.8f, 0.8f, 0.8f));
        var range = Child(TurretModel, "Range", default);
        // Range sits at the turret's position, so the 10 by 4 by 10 trigger covers x 9 to 19, y -1
        // to 3, z -7 to 3.
        Box(range, new Vector3(10, 4, 10)).isTrigger = true;
        // Unlike GunInfo.firePoint, this field takes the GameObject, not its transform.
        range.AddComponent<Turret>().firePoint = Child(TurretModel, "FirePoint", new Vector3(0, 0, 0.3f));
    }

    // Runs one line of input: the buttons and keys held, Axis=value, and xN for N frames of 0.02 s.
    public void Run(string line)
    {
        var held = new List<string>();
        var axes = new Dictionary<string, float>();
        // Defaults to 1, so an empty line still runs one frame with nothing held.
        int frames = 1;
        foreach (string word in line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            // An underscore stands for a space, so a name with spaces fits in one word. For
            // "Vertical=1 Jump x5" this sets axis Vertical to 1, holds Jump and runs 5 frames, 0.1
            // s in all.
            string[] parts = word.Replace('_', ' ').Split('=');
            // Invariant culture, so "0.5" parses alike on every locale; a malformed number throws
            // FormatException.
            if (parts.Length == 2) axes[parts[0]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
            else if (word[0] == 'x' && int.TryParse(word[1..], out int n)) frames = n;
            else held.Add(parts[0]);
        }
        // Fed once for all the frames. A held name counts as pressed down only in the first frame,
        // since each frame copies the held set into the previous one.
        Input.Feed(held, axes);
        for (int i = 0; i < frames; i++) EngineLoop.Frame(0.02f);
    }

    /// <summary>
    /// The new GameObject adds itself to the engine loop's list. With no parent yet, the position
    /// given is the world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, string tag = "Untagged", int layer = 0)
    {
        var obj = new GameObject(name) { tag = tag, layer = layer };
        obj.transform.position = position;
        return obj;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition, string tag = "Untagged")
    {
        // Make stores the vector as localPosition while there is no parent, and SetParent keeps
        // localPosition, so it ends up as an offset from the parent. The child also takes the
        // parent's layer, which puts the player's children on layer 3.
        var child = Make(name, localPosition, tag, parent.layer);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static BoxCollider Box(GameObject obj, Vector3 size, Vector3 center = default)
    {
        var box = obj.AddComponent<BoxCollider>();
        box.size = size;
        // The centre is an offset from the object's position and turns with its rotation.
        box.center = center;
        return box;
    }

    static GameObject Weapon(PlayerShooting shooting, string name, bool fullAuto, float rate, int total, int magazine, int damage, GameObject bullet)
    {
        var weapon = Child(shooting.gameObject, name, default);
        // Inactive, so nothing under the weapon gets Start or Update, and engine queries skip it,
        // until something activates it.
        weapon.SetActive(false);
        var info = weapon.AddComponent<GunInfo>();
        info.shootingMod = fullAuto;
        info.shootingRate = rate;
        info.totalAmmoCount = total;
        // Starts with a full magazine.
        info.ammoInMagazine = info.magazineSize = magazine;
        info.BulletDamage = damage;
        info.BulletForce = 500;
        info.BulletSpeed = 40;
        info.bulletPrefab = bullet;
        // Relative to the weapon, which sits at the Shooting object and so at the player's pivot.
        info.firePoint = Child(weapon, "FirePoint", new Vector3(0.3f, 1.4f, 0.5f)).transform;
        return weapon;
    }

    // Sets a private [SerializeField], as Unity's serializer does.
    static void Serialized(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
