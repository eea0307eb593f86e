using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The tutorial scene and the user's part in it: the ship's shots kill the first three waves, the
/// user presses the special ability button, moves to the crate and buys a tower. The fourth wave is
/// left to the tower.
/// </summary>
public class TutorialScene
{
    // How long the user takes to act on a hint, and to kill a target once it appears.
    const float ReactionTime = 2;
    const float KillTime = 0.5f;

    public PlayerController ship;
    public TurretManager turretManager;
    public AbilityManager abilityManager;
    public TutorialManager tutorial;

    public TutorialScene()
    {
        Scenes.SaveManagerObject();
        ship = Scenes.Add<PlayerController>("Ship");
        turretManager = Scenes.TurretManagerObject(true, new Vector3(0, -4, 0));
        abilityManager = Scenes.Add<AbilityManager>("Ability Manager");
        tutorial = Scenes.Add<TutorialManager>("Tutorial Manager");
        tutorial.hintHudCG = Scenes.Add<CanvasGroup>("Hint HUD");
        tutorial.hintText = Scenes.Add<UnityEngine.UI.Text>("Hint Text", tutorial.hintHudCG.transform);
        tutorial.target = Scenes.TargetPrefab(20, 10);
        tutorial.targetSpawnEffect = Scenes.Effect("Target Spawn Effect");
        tutorial.firstTargetPositions = Points(-2, 4, 0, 5, 2, 4);
        tutorial.secondTargetPositions = Points(-3, 3, 3, 3, 0, 6);
        tutorial.thirdTargetPositions = Points(-4, 1, 4, 1, -1, 5);
        // In the tower's range, straight ahead of it and to its sides.
        tutorial.fourthTargetPositions = Points(0, -1, -2, -2, 2, -2);
        foreach (var hint in typeof(TutorialManager).GetFields().Where(f => f.Name.EndsWith("Hint")))
        {
            hint.SetValue(tutorial, Scenes.Inactive(hint.Name));
        }
        tutorial.specialAbilityButtonBlocker = new GameObject("Special Ability Button Blocker");
    }

    // Target positions, given as x and y pairs.
    static Transform[] Points(params float[] xy)
    {
        return Enumerable.Range(0, xy.Length / 2).Select(i => new GameObject("Target Position") { transform = { position = new Vector3(xy[2 * i], xy[2 * i + 1], 0) } }.transform).ToArray();
    }

    /// <summary>
    /// Plays the tutorial with the user's part until it ends, telling what happens as it happens.
    /// </summary>
    public IEnumerable<string> Play()
    {
        string hint = null;
        float abilityHintAt = -1, crateHintAt = -1;
        bool bought = false;
        int wave = 0;
        var appeared = new Dictionary<EnemyControl, float>();

        // Ends when the tutorial kills the ship; the limit only stops a broken run.
        while (ship != null && Time.time < 300)
        {
            foreach (EnemyControl target in Object.FindObjectsOfType<EnemyControl>().Where(t => !appeared.ContainsKey(t)))
            {
                if (!appeared.Keys.Any(t => t != null))
                {
                    yield return $"{Time.time:0.00} wave {++wave} appears";
                }
                appeared[target] = Time.time;
            }
            foreach (var target in appeared.Where(t => t.Key != null && tutorial.turretCount == 0 && Time.time - t.Value >= KillTime).ToList())
            {
                target.Key.TakeDamage(target.Key.health, true);
            }

            if (!tutorial.specialAbilityButtonBlocker.activeSelf && !abilityManager.abilityActive && Passed(tutorial.specialAbilityHint, ref abilityHintAt))
            {
                yield return $"{Time.time:0.00} the user presses the special ability button";
                abilityManager.ActivateAbility();
            }
            if (Passed(tutorial.towerCrateHint, ref crateHintAt))
            {
                ship.transform.position = turretManager.turretBoxList[0].transform.position + new Vector3(1, 0, 0);
            }
            if (turretManager.turretCanvas.activeSelf && !bought)
            {
                bought = true;
                int cost = turretManager.currentTurretBox.cost;
                turretManager.Buy();
                yield return $"{Time.time:0.00} bought a tower for {cost} gold; the crate now reads {turretManager.turretBoxList[0].turretLevelText}";
            }

            int died = appeared.Keys.Count(t => t == null);
            float now = Time.time;
            Engine.Frame();
            for (int i = appeared.Keys.Count(t => t == null); i > died; i--)
            {
                yield return $"{now:0.00} a target dies";
            }
            if (died < appeared.Count && appeared.Keys.All(t => t == null))
            {
                yield return $"{now:0.00} wave {wave} cleared; gold: {ship.gold}";
            }
            if (tutorial.hintText.text != hint)
            {
                hint = tutorial.hintText.text;
                yield return $"{now:0.00} hint: {hint}";
            }
        }
        yield return $"{Time.time:0.00} the tutorial ends: the ship is {(ship == null ? "destroyed" : "still there")}";
    }

    // True once the hint has shown for the user's reaction time; shownAt keeps when it showed.
    static bool Passed(GameObject hint, ref float shownAt)
    {
        if (hint.activeSelf && shownAt < 0)
        {
            shownAt = Time.time;
        }
        return hint.activeSelf && Time.time - shownAt >= ReactionTime;
    }
}
