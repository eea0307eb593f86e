/*
 * Buyable turret slot. It prices the next step, tells the TurretManager when the player is close
 * and can afford it, and spawns one Turret that it later upgrades in place with stats from the
 * levels table. The first build uses levels[0], and each upgrade moves turretLevel up one row.
 * Defensive skills adjust the values: skill 3 cuts prices to 80%, skills 8 and 6 raise damage and
 * fire rate by 25%, and skill 5 (or otherwise skill 2) widens range.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBox : MonoBehaviour
{
    [System.Serializable]
    public class TurretLevels
    {
        public int cost;
        public int newDamage;
        public float newFireRate;
        public int newLookSpeed;
        public float newRange;
        public Sprite newSprite;
    }


    [Header("Tutorial Settings")]
    public bool isTutorialLevel;

    [Header("Turret Settings")]
    public GameObject turretPrefab;
    public string turretName;
    public TurretLevels[] levels;

    [Header("Unity Setup")]
    public Button selectButton;
    public float buyRange;
    public GameObject buildEffect;

    [HideInInspector]
    public string turretLevelText = "$";

    [HideInInspector]
    public int cost;

    public bool maxLevelReached;

    private Turret turret;

    [HideInInspector]
    public int turretLevel;

    private bool turretBuilt;

    private PlayerController player;

    private TurretManager turretManager;

    void Start()
    {
        if (SaveManager.Instance.IsDefensiveSkillUnlocked(3))
        {
            // Skill 3 gives a 20% discount rounded to an int, e.g. a listed cost of 150 becomes
            // 120.
            cost = Mathf.RoundToInt(levels[0].cost * 0.8f);
        }
        else
        {
            cost = levels[0].cost;
        }
        turretManager = FindObjectOfType<TurretManager>();
        player = FindObjectOfType<PlayerController>();
    }

    public void Update()
    {
        if (player != null)
        {
            // The button is usable only while the player can afford the next step and rows remain.
            if(player.gold >= cost && turretLevel < levels.Length && !maxLevelReached)
            {
                // This only raises the flag. TurretManager clears turretInRange each time it
                // searches, so the flag holds only while some box within buyRange keeps raising
                // it.
                if ((player.transform.position - transform.position).magnitude < buyRange)
                {
                    turretManager.turretInRange = true;
                }
                selectButton.interactable = true;
            }
            else
            {
                selectButton.interactable = false;
            }
              
        }
    }

    public void BuildTurret()
    {
        if (isTutorialLevel)
        {
            // Both builds and upgrades pass through here, so both count for the tutorial.
            FindObjectOfType<TutorialManager>().turretCount++;
        }

        // The build effect appears for builds and upgrades alike, offset by -0.5 on z.
        Instantiate(buildEffect, transform.position + new Vector3(0f,0f,-0.5f) , Quaternion.identity);

        if (!turretBuilt)
        {
            turretBuilt = true;
            // The first build already reprices to the next row. With three rows, building uses
            // levels[0], sets cost from levels[1] and labels it Lv2. A one-row table is maxed at
            // once.
            if (turretLevel < levels.Length - 1)
            {
                if(SaveManager.Instance.IsDefensiveSkillUnlocked(3))
                {
                    cost = Mathf.RoundToInt(levels[turretLevel + 1].cost * 0.8f);
                }
                else
                {
                    cost = levels[turretLevel + 1].cost;
                }
                
            }
            else
            {
                maxLevelReached = true;
            }

            turretName = "Upgrade";
            turretLevelText = "Lv" + (turretLevel + 2).ToString();

            GameObject newTurret = Instantiate(turretPrefab, transform.position, Quaternion.identity);
            turret = newTurret.GetComponent<Turret>();

            turret.lookSpeed = levels[turretLevel].newLookSpeed;

            if (SaveManager.Instance.IsDefensiveSkillUnlocked(8))
            {
                // The damage bonus is rounded to an int, e.g. newDamage 20 with skill 8 gives 25.
                turret.damage = Mathf.RoundToInt(levels[turretLevel].newDamage * 1.25f);
            }
            else
            {
                turret.damage = levels[turretLevel].newDamage;
            }

            if (SaveManager.Instance.IsDefensiveSkillUnlocked(6))
            {
                turret.fireRate = levels[turretLevel].newFireRate * 1.25f;
            }
            else
            {
                turret.fireRate = levels[turretLevel].newFireRate;
            }

            // Range follows the same order as the projectile blast radius: skill 5 wins over skill
            // 2, giving 1.5 or 1.2 times newRange.
            if(SaveManager.Instance.IsDefensiveSkillUnlocked(5))
            {
                turret.range = levels[turretLevel].newRange * 1.5f;
            }
            else if(SaveManager.Instance.IsDefensiveSkillUnlocked(2))
            {
                turret.range = levels[turretLevel].newRange * 1.2f;
            }
            else
            {
                turret.range = levels[turretLevel].newRange;
            }           

            turret.GetComponentInChildren<SpriteRenderer>().sprite = levels[turretLevel].newSprite;
        }
        else
        {
            UpgradeTurret();
        }  
    }

    /// <summary>
    /// Moves to the next row and applies its stats to the existing turret without respawning it, so
    /// BuildTurret must have assigned turret first. With three rows, the first upgrade reaches
    /// levels[1], prices levels[2] and shows Lv3. The second reaches levels[2], sets
    /// maxLevelReached and shows LvMAX.
    /// </summary>
    public void UpgradeTurret()
    {
        turretLevel++;
        if (turretLevel < levels.Length - 1)
        {
            if (SaveManager.Instance.IsDefensiveSkillUnlocked(3))
            {
                cost = Mathf.RoundToInt(levels[turretLevel + 1].cost * 0.8f);
            }
            else
            {
                cost = levels[turretLevel + 1].cost;
            }

            turretLevelText = "Lv" + (turretLevel + 2).ToString();

        }
        else
        {
            maxLevelReached = true;

            turretLevelText = "LvMAX";
        }


        // The stat formulas match BuildTurret's, so an upgraded turret gets the same skill bonuses
        // as a new one.
        turret.lookSpeed = levels[turretLevel].newLookSpeed;

        if (SaveManager.Instance.IsDefensiveSkillUnlocked(8))
        {
            turret.damage = Mathf.RoundToInt(levels[turretLevel].newDamage * 1.25f);
        }
        else
        {
            turret.damage = levels[turretLevel].newDamage;
        }

        if (SaveManager.Instance.IsDefensiveSkillUnlocked(6))
        {
            turret.fireRate = levels[turretLevel].newFireRate * 1.25f;
        }
        else
        {
            turret.fireRate = levels[turretLevel].newFireRate;
        }

        if (SaveManager.Instance.IsDefensiveSkillUnlocked(5))
        {
            turret.range = levels[turretLevel].newRange * 1.5f;
        }
        else if (SaveManager.Instance.IsDefensiveSkillUnlocked(2))
        {
            turret.range = levels[turretLevel].newRange * 1.2f;
        }
        else
        {
            turret.range = levels[turretLevel].newRange;
        }

        turret.GetComponentInChildren<SpriteRenderer>().sprite = levels[turretLevel].newSprite;
    }

}
