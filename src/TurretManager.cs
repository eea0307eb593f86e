/*
 * Drives turret buying for a level. At start it swaps the placeholder boxes for the equipped tower
 * prefab. Then, on each frame that some box reports the player in range, it picks the nearest
 * affordable box, moves the selection sprite and buy canvas onto it, and fills in the canvas text.
 * Buy charges the player and builds or upgrades through that box. When no box is in range, the
 * selection is hidden and cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurretManager : MonoBehaviour
{
    [Header("Tutorial")]
    public bool isTutorial;

    [Header("Unity Setup")]
    public TurretBox[] turretBoxes;
    public GameObject selectSprite;
    public GameObject turretCanvas;
    public Transform turretRangeMarker;
    public Text info;
    public Text cost;
    public Text buttonText;

    [HideInInspector]
    public TurretBox closestBox;

    public List<TurretBox> turretBoxList = new List<TurretBox>();

    /// <summary>
    /// Raised by TurretBox.Update and cleared by GetClosestTurret, so it acts as a per-frame
    /// signal.
    /// </summary>
    [HideInInspector]
    public bool turretInRange;

    private PlayerController player;

    [HideInInspector]
    public TurretBox currentTurretBox;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();

        // The tutorial uses towers[0]; otherwise the save's equipped tower index picks the prefab.
        if (!isTutorial)
        {
            SaveManager.Instance.currentTower = SaveManager.Instance.towers[SaveManager.Instance.state.equipedTowerIndex];
        }
        else
        {
            SaveManager.Instance.currentTower = SaveManager.Instance.towers[0];
        }

        for (int i = 0; i < turretBoxes.Length; i++)
        {
            // Each placeholder is replaced by a spawned tower at its position and then destroyed,
            // so turretBoxList holds only the spawned boxes.
            GameObject spawnedBox = Instantiate(SaveManager.Instance.currentTower, turretBoxes[i].transform.position, Quaternion.identity);

            if (isTutorial)
            {
                // Marks tutorial boxes so BuildTurret reports purchases to the TutorialManager.
                spawnedBox.GetComponent<TurretBox>().isTutorialLevel = true;
            }

            turretBoxList.Add(spawnedBox.GetComponent<TurretBox>());

            Destroy(turretBoxes[i].gameObject);
        }
    }

    void Update()
    {
        if (turretInRange)
        {
            GetClosestTurret();
        }
        else
        {
            selectSprite.SetActive(false);
            // Cancel runs on every frame that no box is in range, which keeps the canvas closed.
            Cancel();
        }

    }

    public void GetClosestTurret()
    {
        turretInRange = false;
        closestBox = null;
        float closestDistance = Mathf.Infinity;

        if (player != null)
        {
            Vector3 playerPos = player.transform.position;        


            // Searches every listed box, not only those within buyRange, for the nearest one that
            // is affordable and not maxed. The in-range flag only decides whether the search runs
            // at all.
            foreach (TurretBox box in turretBoxList)
            {
                float distToBox = Vector3.Distance(box.transform.position, playerPos);

                // After a build or upgrade, maxLevelReached stays false only while turretLevel <
                // levels.Length - 1, so skipping maxed boxes keeps SelectTurret's turretLevel + 1
                // index inside levels.
                if (!box.maxLevelReached && distToBox < closestDistance && box.cost <= player.gold)
                {
                    closestBox = box;
                    closestDistance = distToBox;
                }

            }

            // Gold spent since a crate raised turretInRange can leave no candidate.
            if (closestBox == null)
            {
                return;
            }

            selectSprite.SetActive(true);
            selectSprite.transform.position = closestBox.transform.position;
            turretCanvas.transform.position = closestBox.transform.position;

            if (closestBox.cost <= player.gold)
            {
                SelectTurret(closestBox);
            }
        }
    }

    public void SelectTurret(TurretBox selectedBox)
    {
        currentTurretBox = selectedBox;

        cost.text = currentTurretBox.cost.ToString();
        info.text = currentTurretBox.turretName;
        buttonText.text = currentTurretBox.turretLevelText;

        // The marker scale is newRange from row turretLevel + 1 times 1.65, then the same skill
        // multiplier TurretBox uses. For example, newRange 4 with skill 2 gives 4 * 1.65 * 1.2 =
        // 7.92.
        if (SaveManager.Instance.IsDefensiveSkillUnlocked(5))
        {
            turretRangeMarker.localScale = new Vector3((currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f) * 1.5f, (currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f) * 1.5f, 1);
        }
        else if (SaveManager.Instance.IsDefensiveSkillUnlocked(2))
        {
            turretRangeMarker.localScale = new Vector3((currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f) * 1.2f, (currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f) * 1.2f, 1);
        }
        else
        {
            turretRangeMarker.localScale = new Vector3(currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f, currentTurretBox.levels[currentTurretBox.turretLevel + 1].newRange * 1.65f, 1);
        }


        turretCanvas.SetActive(true);
    }

    public void Buy()
    {
        // Gold is taken before BuildTurret because building or upgrading overwrites the box's cost
        // with the next step's price.
        player.gold -= currentTurretBox.cost;

        currentTurretBox.BuildTurret();

        // The canvas stays hidden until GetClosestTurret selects a box again on a later frame.
        currentTurretBox = null;
        turretCanvas.SetActive(false);
    }

    public void Cancel()
    {
        currentTurretBox = null;
        turretCanvas.SetActive(false);
    }

}
