/*
 * Scripted tutorial run as one coroutine. It shows timed hint texts, toggles control-hint objects
 * and spawns waves of targets. It pauses until each wave is gone, the special ability is active,
 * or a turret has been bought. Waves finish through shared state: SpawnTargets fills
 * currentTargets and sets checkingForTargets once every target is out, and Update prunes destroyed
 * targets and raises allTargetsDestroyed when the list empties. The run ends by calling the
 * player's Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    [Header("Tutorial Setup")]
    public CanvasGroup hintHudCG;
    public Text hintText;
    public GameObject target;
    public GameObject targetSpawnEffect;
    public Transform[] firstTargetPositions;
    public Transform[] secondTargetPositions;
    public Transform[] thirdTargetPositions;
    public Transform[] fourthTargetPositions;
    public GameObject specialAbilityButtonBlocker;

    [Header("Control Indicators")]
    public GameObject leftJoystickHint;
    public GameObject rightJoystickHint;
    public GameObject weaponSwitchHint;
    public GameObject specialAbilityHint;
    public GameObject levelAndXpHint;
    public GameObject killStreakHint;
    public GameObject xpMultiplierHint;
    public GameObject powerBarHint;
    public GameObject goldHint;
    public GameObject towerCrateHint;

    /// <summary>
    /// Wave-complete flag read by RunTutorial. It stays true after a wave, so RunTutorial resets it
    /// before each new spawn.
    /// </summary>
    private bool allTargetsDestroyed;

    private List<GameObject> currentTargets = new List<GameObject>();

    /// <summary>
    /// Incremented by TurretBox.BuildTurret on tutorial levels, for builds and upgrades alike.
    /// RunTutorial waits for it to pass zero.
    /// </summary>
    public int turretCount;

    /// <summary>
    /// Set only after SpawnTargets has placed every target, so the list being empty before or
    /// during spawning does not end a wave.
    /// </summary>
    private bool checkingForTargets;

    void Start()
    {
        StartCoroutine(RunTutorial());
    }

    private void Update()
    {
       
        // Destroyed objects compare equal to null in Unity, so this drops every target destroyed
        // since the last frame.
        currentTargets.RemoveAll(item => item == null);

        // Clearing checkingForTargets makes this trigger once per wave, until SpawnTargets sets it
        // again.
        if(currentTargets.Count == 0 && checkingForTargets)
        {
            allTargetsDestroyed = true;
            checkingForTargets = false;
           
        }

    }

    IEnumerator RunTutorial()
    {

        yield return new WaitForSeconds(2);

        hintText.text = "Welcome to Turbotron!";

        yield return new WaitForSeconds(2);

        hintText.text = "This simple tutorial will teach you the basics.";

        yield return new WaitForSeconds(5);

        hintText.text = "First lets get into basic controls.";

        yield return new WaitForSeconds(2);

        hintText.text = "Use your left joystick to move the ship.";

        leftJoystickHint.SetActive(true);

        yield return new WaitForSeconds(8);

        leftJoystickHint.SetActive(false);

        hintText.text = "Use your right joystick to aim and fire.";

        rightJoystickHint.SetActive(true);

        yield return new WaitForSeconds(8);

        rightJoystickHint.SetActive(false);

        // Each wave resets the flag before spawning, so the wait below needs a fresh completion.
        allTargetsDestroyed = false;

        hintText.text = "Now that you know how to control your ship, try taking out some of these targets!";

        StartCoroutine(SpawnTargets(firstTargetPositions));

        // Checking starts only after the last target appears, so a wave lasts at least 1 s plus
        // 0.1 s per target, e.g. 1.3 s for three targets.
        yield return new WaitUntil(() => allTargetsDestroyed == true);

        hintText.text = "Great job!";

        yield return new WaitForSeconds(2);

        hintText.text = "Turbotron lets you customize your weapon loadout.";

        yield return new WaitForSeconds(5);

        hintText.text = "To switch between weapons, use the weapon swap button.";

        weaponSwitchHint.SetActive(true);

        yield return new WaitForSeconds(10);

        weaponSwitchHint.SetActive(false);

        allTargetsDestroyed = false;

        hintText.text = "Try taking out some more targets with your new weapons!";

        StartCoroutine(SpawnTargets(secondTargetPositions));

        yield return new WaitUntil(() => allTargetsDestroyed == true);

        hintText.text = "Awesome!";

        yield return new WaitForSeconds(2);

        powerBarHint.SetActive(true);

        hintText.text = "Enemy kills will charge up your power meter.";

        yield return new WaitForSeconds(4);

        hintText.text = "When the meter is full, you are able to use your special ability!";

        yield return new WaitForSeconds(5);

        powerBarHint.SetActive(false);
        specialAbilityHint.SetActive(true);
        // Removing the blocker makes the ability button usable, which the wait below depends on.
        specialAbilityButtonBlocker.SetActive(false);

        hintText.text = "Hit the special ability button and try taking out some more targets!";

        // FindObjectOfType runs each time the condition is checked, so an AbilityManager must
        // exist in the scene.
        yield return new WaitUntil(() => FindObjectOfType<AbilityManager>().abilityActive == true);

        specialAbilityHint.SetActive(false);

        allTargetsDestroyed = false;

        StartCoroutine(SpawnTargets(thirdTargetPositions));

        yield return new WaitUntil(() => allTargetsDestroyed == true);

        hintText.text = "Nice work!";

        yield return new WaitForSeconds(2);

        goldHint.SetActive(true);

        hintText.text = "Enemy kills grant you gold, which can be used to buy and upgrade towers!";

        yield return new WaitForSeconds(7);

        towerCrateHint.SetActive(true);

        goldHint.SetActive(false);

        hintText.text = "To do so, move close to the tower crate and tap on it.";

        // Passes after the first build or upgrade through a tutorial TurretBox.
        yield return new WaitUntil(() => turretCount > 0);

        towerCrateHint.SetActive(false);
       
        hintText.text = "Now watch your tower in action!";

        yield return new WaitForSeconds(1);

        allTargetsDestroyed = false;

        StartCoroutine(SpawnTargets(fourthTargetPositions));

        yield return new WaitUntil(() => allTargetsDestroyed == true);

        hintText.text = "Cool right?";

        yield return new WaitForSeconds(2);

        hintText.text = "Towers can be purchased and upgraded anytime during gameplay.";

        yield return new WaitForSeconds(5);

        levelAndXpHint.SetActive(true);

        hintText.text = "Killing enemies will also grant you xp points.";

        yield return new WaitForSeconds(4);

        hintText.text = "Earning enough xp will level you up.";

        yield return new WaitForSeconds(4);

        hintText.text = "Leveling up earns you upgrade points you can use to upgrade your ship!";

        yield return new WaitForSeconds(7);

        levelAndXpHint.SetActive(false);
        killStreakHint.SetActive(true);

        hintText.text = "Killing enemies without taking damage will increase your kill streak.";

        yield return new WaitForSeconds(7);

        xpMultiplierHint.SetActive(true);

        hintText.text = "The bigger the kill streak, the bigger your xp multiplier will be!";

        yield return new WaitForSeconds(6);

        xpMultiplierHint.SetActive(false);
        killStreakHint.SetActive(false);

        hintText.text = "This concludes the basic tutorial!";

        yield return new WaitForSeconds(3);

        hintText.text = "You can replay the tutorial at any time under the options menu.";

        yield return new WaitForSeconds(4);

        hintText.text = "Good luck.";

        yield return new WaitForSeconds(1);

        FindObjectOfType<PlayerController>().Die();

    }

    /// <summary>
    /// Spawns one target and its spawn effect per point, 0.1 s apart, after a 1 s delay. An empty
    /// array sets checkingForTargets after just the delay, and Update then ends the wave on the
    /// next frame.
    /// </summary>
    IEnumerator SpawnTargets(Transform[] spawnpoints)
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < spawnpoints.Length; i++)
        {
            GameObject newTarget = Instantiate(target, spawnpoints[i].position, Quaternion.identity);
            Instantiate(targetSpawnEffect, spawnpoints[i].position, Quaternion.identity);
            currentTargets.Add(newTarget);
            yield return new WaitForSeconds(0.1f);
        }

        checkingForTargets = true;

    }
}
