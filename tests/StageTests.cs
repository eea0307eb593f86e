/*
 * Builds small stage scenes from the Scenes helper prefabs and checks crates, turrets, shells,
 * barrels, enemies and the tutorial. The helpers place prefab copies with Object.Instantiate,
 * create a save manager with chosen defensive-skill bits, and set up a turret with fixed stats.
 * Each test then runs frames with Engine.Frame or Engine.Play and asserts on health, gold,
 * projectiles, effects, stats or panel text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : SceneTest
{
    static GameObject Place(GameObject prefab, float x, float y)
    {
        return Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
    }

    static SaveManager SaveWithSkills(params int[] skills)
    {
        SaveManager save = Scenes.Add<SaveManager>("Save Manager");
        foreach (int skill in skills)
        {
            // Each listed skill sets that bit: skills 8, 6, 5, 3 and 2 give 256 + 64 + 32 + 8 + 4
            // = 364.
            save.state.defensiveSkills |= 1 << skill;
        }
        return save;
    }

    static Turret PlaceTurret()
    {
        // The stats are set on the placed copy after Instantiate, so its Awake has already run
        // with the prefab's values.
        Turret turret = Place(Scenes.TurretPrefab(Scenes.ShellPrefab().gameObject).gameObject, 0, 0).GetComponent<Turret>();
        turret.damage = 5;
        turret.fireRate = 2;
        turret.range = 5;
        turret.lookSpeed = 10;
        return turret;
    }

    static EnemyControl PlaceTarget(float x, float y)
    {
        // The tests below find health starting at 100 and 5 gold paid on death.
        return Place(Scenes.TargetPrefab(100, 5), x, y).GetComponent<EnemyControl>();
    }

    static void AssertStats(TurretBox.TurretLevels level, float damage, float fireRate, float range, Turret turret)
    {
        // Only damage is rounded, and halves go to even: a level damage of 10 with multiplier 1.25
        // expects 12, not 13. Fire rate and range are compared unrounded.
        Assert.Equal(new object[] { Mathf.RoundToInt(level.newDamage * damage), level.newFireRate * fireRate, level.newRange * range, level.newLookSpeed, level.newSprite },
            new object[] { turret.damage, turret.fireRate, turret.range, turret.lookSpeed, turret.GetComponentInChildren<SpriteRenderer>().sprite });
    }

    [Theory]
    [InlineData(new int[0], 1f, 1f, 1f, 1f)]
    [InlineData(new[] { 8, 6, 5, 3, 2 }, 1.25f, 1.25f, 1.5f, 0.8f)]
    [InlineData(new[] { 2 }, 1f, 1f, 1.2f, 1f)]
    public void CrateBuildsThenUpgradesEachLevelWithSkills(int[] skills, float damage, float fireRate, float range, float price)
    {
        SaveWithSkills(skills);
        TurretBox crate = Scenes.CratePrefab();
        crate.levels[0].cost = 25;
        TurretBox box = Place(crate.gameObject, 0, 0).GetComponent<TurretBox>();
        Engine.Frame();
        // With price 0.8, the first cost of 25 becomes 20 once a frame has run.
        Assert.Equal(price < 1 ? 20 : 25, box.cost);
        for (int level = 0; level < box.levels.Length; level++)
        {
            Assert.False(box.maxLevelReached);
            // Assert.Single requires that each build either makes the one turret or upgrades it.
            // The box then asks the next level's cost times the price, rounded to even.
            box.BuildTurret();
            AssertStats(box.levels[level], damage, fireRate, range, Assert.Single(Object.FindObjectsOfType<Turret>()));
            if (level + 1 < box.levels.Length)
            {
                Assert.Equal(Mathf.RoundToInt(box.levels[level + 1].cost * price), box.cost);
            }
        }
        Assert.True(box.maxLevelReached);

        // The shells' blast radius (1 on the prefab) takes the same multiplier as the range.
        PlaceTarget(0, 3);
        Engine.Play(0.1f);
        Assert.Equal(new[] { range, range }, Object.FindObjectsOfType<TurretProjectile>().Select(p => p.blastRadius));
    }

    [Fact]
    public void BuyPanelShowsForAffordableCrateInRange()
    {
        SaveManager save = SaveWithSkills();
        TurretBox equipped = Scenes.CratePrefab();
        equipped.turretName = "Cannon";
        // Tower slot 1 is equipped, so the manager's crate is made from this Cannon prefab at the
        // manager's own position, (5, 0, 0).
        save.towers = new[] { null, equipped.gameObject };
        save.state.equipedTowerIndex = 1;
        PlayerController ship = Scenes.Add<PlayerController>("Ship");
        TurretManager manager = Scenes.TurretManagerObject(false, new Vector3(5, 0, 0));
        // The ship is 1 unit from the crate, but 40 gold is below the cost of 50, so the panel
        // stays hidden until the gold is raised to 60.
        ship.gold = 40;
        ship.transform.position = new Vector3(4, 0, 0);
        Engine.Play(0.1f);
        TurretBox box = Assert.Single(Object.FindObjectsOfType<TurretBox>());
        Assert.Equal(new object[] { "Cannon", new Vector3(5, 0, 0) }, new object[] { box.turretName, box.transform.position });
        Assert.False(manager.turretCanvas.activeSelf);

        ship.gold = 60;
        Engine.Play(0.1f);
        Assert.True(manager.turretCanvas.activeSelf);
        Assert.Equal(new[] { "50", "Cannon", "$" }, new[] { manager.cost.text, manager.info.text, manager.buttonText.text });

        manager.Buy();
        // 60 - 50 leaves 10; buying also hides the panel until a later frame shows it again.
        Assert.Equal(10, ship.gold);
        Assert.NotNull(Object.FindObjectOfType<Turret>());
        Assert.False(manager.turretCanvas.activeSelf);

        ship.gold = 1000;
        // Frames run before each further buy so the panel can reopen; three buys in all reach the
        // last level.
        for (int level = 1; level < 3; level++)
        {
            Engine.Play(0.1f);
            manager.Buy();
        }
        Engine.Play(0.1f);
        Assert.True(box.maxLevelReached);
    }

    [Fact]
    public void TurretTurnsToEnemyAndFiresFromEachPoint()
    {
        SaveWithSkills();
        Turret turret = PlaceTurret();
        // The wall at (0, 1.4) stands between the turret and this target, so the turret turns to
        // the one at (3, 0), whose 1000 health keeps it alive.
        PlaceTarget(0, 2.8f);
        Scenes.Add<CircleCollider2D>("Wall").transform.position = new Vector3(0, 1.4f, 0);
        PlaceTarget(3, 0).health = 1000;
        Engine.Play(0.02f);
        Assert.Equal(turret.firePoints.Select(p => p.position), Object.FindObjectsOfType<TurretProjectile>().Select(p => p.transform.position));

        Engine.Play(1);
        // Fire rate 2 gives two shots in one second, counted by plays of the shoot sound, and the
        // turret's up axis ends facing +x toward (3, 0).
        Assert.Equal(2, turret.shootSound.timesPlayed);
        Assert.True((turret.transform.rotation * Vector3.up).x > 0.99f);
    }

    [Theory]
    [InlineData(4f, true)]
    [InlineData(6f, false)]
    public void TurretHoldsFireBehindWallOrOutOfRange(float distance, bool wall)
    {
        SaveWithSkills();
        Turret turret = PlaceTurret();
        PlaceTarget(distance, 0);
        // At 4 units the target is within range 5 but behind the wall at (2, 0); at 6 it is out of
        // range.
        if (wall)
        {
            Scenes.Add<CircleCollider2D>("Wall").transform.position = new Vector3(2, 0, 0);
        }
        Engine.Play(1);
        Assert.Equal(0, turret.shootSound.timesPlayed);
    }

    [Theory]
    [InlineData(new int[0], 10f)]
    [InlineData(new[] { 11 }, 20f)]
    public void FlyingShellDamagesEnemyAndIsGone(int[] skills, float launchSpeed)
    {
        SaveWithSkills(skills);
        EnemyControl enemy = PlaceTarget(0, 3);
        TurretProjectile shell = Place(Scenes.ShellPrefab().gameObject, 0, 0).GetComponent<TurretProjectile>();
        Engine.Frame();
        // Skill 11 doubles the speed from 10 to 20; the shell then does 20 damage (100 to 80) and
        // is gone within 0.5 s.
        Assert.Equal(launchSpeed, shell.rb.velocity.magnitude, 3);
        Engine.Play(0.5f);
        Assert.Equal(80, enemy.health);
        Assert.Empty(Object.FindObjectsOfType<TurretProjectile>());
    }

    [Fact]
    public void BlastShellDamagesEnemiesWithinRadiusAtOnce()
    {
        SaveWithSkills();
        EnemyControl[] enemies = { PlaceTarget(1, 0), PlaceTarget(-1, 0), PlaceTarget(0, 3) };
        TurretProjectile shell = Scenes.ShellPrefab();
        shell.blast = true;
        shell.blastRadius = 1.5f;
        Place(shell.gameObject, 0, 0);
        // The blast reaches the enemies 1 unit away, inside radius 1.5, for 20 each, but not the
        // one 3 units away.
        Engine.Frame();
        Assert.Equal(new[] { 80f, 80f, 100f }, enemies.Select(e => e.health));
        Assert.Empty(Object.FindObjectsOfType<TurretProjectile>());
    }

    [Fact]
    public void ShellEndsAfterLastBounceOrWithItsLifetime()
    {
        SaveWithSkills();
        Scenes.Add<CircleCollider2D>("Wall").transform.position = new Vector3(0, 2, 0);
        Scenes.Add<CircleCollider2D>("Wall").transform.position = new Vector3(0, -2, 0);
        TurretProjectile shell = Scenes.ShellPrefab();
        shell.numberOfBounces = 1;
        GameObject bouncing = Place(shell.gameObject, 0, 0);
        // lifetime changes on the prefab between the placements, so only the second copy gets 1.
        shell.lifetime = 1;
        GameObject free = Place(shell.gameObject, 10, 0);

        // Object's == treats destroyed objects as null. The upward shell bounces once near y = 2
        // and ends at the lower wall; the free one has nothing to hit and ends between 0.8 s and
        // 1.1 s, leaving a hit effect at x = 10.
        Engine.Play(0.8f);
        Assert.True(bouncing == null && free != null);
        Assert.True(Assert.Single(Effects("Bounce Effect")).y > 1);
        Assert.True(Assert.Single(Effects("Hit Effect")).y < -1);

        Engine.Play(0.3f);
        Assert.True(free == null);
        Assert.Equal(10, Effects("Hit Effect").Last().x);
    }

    static IEnumerable<Vector3> Effects(string name)
    {
        return Object.FindObjectsOfType<ParticleSystem>().Where(e => e.gameObject.name == name).Select(e => e.transform.position);
    }

    [Fact]
    public void ShellDamagesBarrelWhoseBlastHitsEnemiesInItsRadius()
    {
        SaveWithSkills();
        GameObject barrelObject = new GameObject("Barrel") { tag = "Explosive Barrel" };
        barrelObject.transform.position = new Vector3(0, 2, 0);
        barrelObject.AddComponent<CircleCollider2D>();
        ExplosiveBarrel barrel = barrelObject.AddComponent<ExplosiveBarrel>();
        barrel.health = 30;
        barrel.damage = 50;
        barrel.blastRadius = 2;
        EnemyControl[] enemies = { PlaceTarget(1.5f, 2), PlaceTarget(0, 5) };
        GameObject shell = Scenes.ShellPrefab().gameObject;

        Place(shell, 0, 0);
        Engine.Play(0.5f);
        // The first shell takes 20 of the barrel's 30. The second destroys it, and its blast of 50
        // reaches the enemy 1.5 away inside radius 2, but not the one at (0, 5), which is 3 away.
        Assert.Equal(10, barrel.health);
        Assert.Equal(new[] { 100f, 100f }, enemies.Select(e => e.health));

        Place(shell, 0, 0);
        Engine.Play(0.5f);
        Assert.True(barrel == null);
        Assert.Equal(new[] { 50f, 100f }, enemies.Select(e => e.health));
    }

    [Fact]
    public void EnemyGivesGoldOnceWhenItDies()
    {
        PlayerController ship = Scenes.Add<PlayerController>("Ship");
        EnemyControl enemy = PlaceTarget(0, 0);
        enemy.TakeDamage(40, false);
        Assert.Equal(0, ship.gold);
        // 40 damage leaves 60; the next 60 kills it, and a further hit on the dead enemy must not
        // pay again, so gold stays 5.
        enemy.TakeDamage(60, false);
        enemy.TakeDamage(60, false);
        Engine.Frame();
        Assert.Equal(5, ship.gold);
        Assert.True(enemy == null);
    }

    [Fact]
    public void TutorialRunsItsStepsInOrderAndEndsWithTheShip()
    {
        List<string> lines = new TutorialScene().Play().ToList();
        Assert.Equal(28, lines.Count(l => l.Contains(" hint: ")));
        string[] steps = { "wave 1 appears", "wave 1 cleared", "wave 2 appears", "wave 2 cleared", "hint: Hit the special", "presses the special ability",
            "wave 3 appears", "wave 3 cleared", "hint: To do so", "bought a tower", "hint: Now watch", "wave 4 appears", "wave 4 cleared", "hint: Good luck" };
        // FindIndex gives each step's first line, or -1 if it is missing; the indices must rise in
        // step order.
        List<int> at = steps.Select(s => lines.FindIndex(l => l.Contains(s))).ToList();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
        Assert.EndsWith("the ship is destroyed", lines.Last());
    }
}
