/*
 * Builds the game's objects in code, with each helper returning a component ready for a scene to
 * wire further. The prefab helpers nest: a crate builds a turret, the turret takes a shell, and
 * the shell carries four effects. Each CratePrefab call therefore makes a fresh set of all of
 * them. SaveManagerObject and TurretManagerObject build on CratePrefab: one puts a single crate in
 * the save, and the other instantiates a crate at each given position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays the game's objects out in code, as the editor would have: fields are set as the inspector
/// would, and art is blank placeholder sprites with a name.
/// </summary>
public static class Scenes
{
    // In the mask of layers that Turret's line-of-sight ray ignores, so shells don't block it.
    public const int ShellLayer = 8;

    public static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Makes a named object, sets its parent (null by default), and returns the one component T
    /// added to it.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The object starts with activeSelf false, which the tutorial reads as a hint or a buy panel
    /// that is not shown.
    /// </summary>
    public static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// A CanvasGroup starts at alpha 1; this one is set to 0, so it starts unseen.
    /// </summary>
    public static CanvasGroup Hidden(string name, Transform parent)
    {
        CanvasGroup group = Add<CanvasGroup>(name, parent);
        group.alpha = 0;
        return group;
    }

    // Effects are particle systems left where they were made; nothing draws them.
    public static GameObject Effect(string name)
    {
        GameObject effect = GameObject.Prefab(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    public static GameObject TargetPrefab(float health, int gold)
    {
        GameObject target = GameObject.Prefab("Target");
        // The tag and the collider let a blast's overlap find this target: ExplosiveBarrel damages
        // only colliders tagged Enemy, through the EnemyControl on them or on a parent.
        target.tag = "Enemy";
        target.AddComponent<CircleCollider2D>();
        EnemyControl enemy = target.AddComponent<EnemyControl>();
        enemy.health = health;
        enemy.gold = gold;
        return target;
    }

    public static TurretProjectile ShellPrefab()
    {
        GameObject shell = GameObject.Prefab("Shell");
        shell.layer = ShellLayer;
        shell.AddComponent<CircleCollider2D>().radius = 0.1f;
        TurretProjectile projectile = shell.AddComponent<TurretProjectile>();
        projectile.rb = shell.AddComponent<Rigidbody2D>();
        projectile.speed = 10;
        projectile.lifetime = 2;
        projectile.hitEffect = Effect("Hit Effect");
        projectile.bounceEffect = Effect("Bounce Effect");
        projectile.bigBlastEffect = Effect("Big Blast Effect");
        projectile.bigestBlastEffect = Effect("Biggest Blast Effect");
        return projectile;
    }

    public static Turret TurretPrefab(GameObject shell)
    {
        GameObject prefab = GameObject.Prefab("Turret");
        Turret turret = prefab.AddComponent<Turret>();
        turret.firePoints = new[] { new GameObject("Fire Point L").transform, new GameObject("Fire Point R").transform };
        // The two fire points sit 0.15 to either side of centre and 0.4 ahead.
        turret.firePoints[0].position = new Vector3(-0.15f, 0.4f, 0);
        turret.firePoints[1].position = new Vector3(0.15f, 0.4f, 0);
        turret.firePoints[0].SetParent(prefab.transform);
        turret.firePoints[1].SetParent(prefab.transform);
        turret.projectile = shell;
        turret.shootSound = prefab.AddComponent<AudioSource>();
        Add<SpriteRenderer>("Turret Sprite", prefab.transform);
        return turret;
    }

    public static TurretBox CratePrefab()
    {
        GameObject prefab = GameObject.Prefab("Tower Crate");
        TurretBox box = prefab.AddComponent<TurretBox>();
        // Every crate gets its own new turret and shell prefab.
        box.turretPrefab = TurretPrefab(ShellPrefab().gameObject).gameObject;
        box.turretName = "Blaster";
        // Three upgrade levels costing 50, 100 and 200, with damage, fire rate, look speed and
        // range growing at each.
        box.levels = new[] { Level(50, 10, 2, 10, 5), Level(100, 20, 2.5f, 12, 6), Level(200, 30, 3, 15, 7) };
        box.selectButton = Add<Button>("Select Button", prefab.transform);
        box.buyRange = 2;
        box.buildEffect = Effect("Build Effect");
        return box;
    }

    /// <summary>
    /// The arguments map in order to cost and to the new damage, fire rate, look speed and range;
    /// the sprite is named by cost, as in "Blaster 100".
    /// </summary>
    static TurretBox.TurretLevels Level(int cost, int damage, float fireRate, int lookSpeed, float range)
    {
        return new TurretBox.TurretLevels { cost = cost, newDamage = damage, newFireRate = fireRate, newLookSpeed = lookSpeed, newRange = range, newSprite = Art("Blaster " + cost) };
    }

    /// <summary>
    /// The save, with one tower crate: index 0, the tower the tutorial uses.
    /// </summary>
    public static SaveManager SaveManagerObject()
    {
        SaveManager save = Add<SaveManager>("Save Manager");
        // The save's tower list holds one crate, so index 0 is the only valid tower.
        save.towers = new[] { CratePrefab().gameObject };
        return save;
    }

    /// <summary>
    /// A TurretManager with a placeholder crate at each position and its buy panel.
    /// </summary>
    public static TurretManager TurretManagerObject(bool tutorial, params Vector3[] crates)
    {
        TurretManager manager = Add<TurretManager>("Turret Manager");
        manager.isTutorial = tutorial;
        // Each position instantiates its own freshly built crate prefab at that point.
        manager.turretBoxes = crates.Select(p => Object.Instantiate(CratePrefab().gameObject, p, Quaternion.identity).GetComponent<TurretBox>()).ToArray();
        manager.selectSprite = Inactive("Select Sprite");
        // The buy canvas starts inactive, and the three texts below are parented under it.
        manager.turretCanvas = Inactive("Buy Canvas");
        manager.turretRangeMarker = new GameObject("Range Marker").transform;
        manager.info = Add<Text>("Info", manager.turretCanvas.transform);
        manager.cost = Add<Text>("Cost", manager.turretCanvas.transform);
        manager.buttonText = Add<Text>("Level", manager.turretCanvas.transform);
        return manager;
    }
}
