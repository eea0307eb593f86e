/*
 * Keeps the game's one SaveState in memory and moves it to and from PlayerPrefs as XML under a
 * string key. Awake publishes this component as Instance and loads "save", so other components
 * read the state through Instance. The unlock helpers change only the state in memory, and a Save
 * call stores it.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the player's SaveState, kept as XML in PlayerPrefs, and the tower crate prefabs.
/// </summary>
public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Points at the latest SaveManager to run Awake.
    /// </summary>
    public static SaveManager Instance;

    [Header("Tower Crates")]
    public GameObject[] towers;

    [HideInInspector]
    public GameObject currentTower;

    [HideInInspector]
    public SaveState state;

    private void Awake()
    {
        Instance = this;
        Load("save");
    }

    public void Save(string key)
    {
        StringWriter writer = new StringWriter();
        new XmlSerializer(typeof(SaveState)).Serialize(writer, state);
        PlayerPrefs.SetString(key, writer.ToString());
        PlayerPrefs.Save();
    }

    public void Load(string key)
    {
        // With no stored key, the game starts from a fresh SaveState.
        if (PlayerPrefs.HasKey(key))
        {
            state = (SaveState)new XmlSerializer(typeof(SaveState)).Deserialize(new StringReader(PlayerPrefs.GetString(key)));
        }
        else
        {
            state = new SaveState();
        }
    }

    public void ResetSave()
    {
        // Only the stored key is removed; state keeps its values until the next Load finds no key.
        PlayerPrefs.DeleteKey("save");
    }

    public bool IsWeaponOwned(int index)
    {
        // Bit index equals item index: index 3 tests mask 8.
        return (state.weaponOwned & (1 << index)) != 0;
    }

    public bool IsTowerOwned(int index)
    {
        return (state.towerOwned & (1 << index)) != 0;
    }

    public bool IsAbilityOwned(int index)
    {
        return (state.abilityOwned & (1 << index)) != 0;
    }

    public bool IsDefensiveSkillUnlocked(int index)
    {
        return (state.defensiveSkills & (1 << index)) != 0;
    }

    public void UnlockWeapon(int index)
    {
        // ORing the bit in makes a repeated unlock change nothing.
        state.weaponOwned |= 1 << index;
    }

    public void UnlockShip(int index)
    {
        state.shipOwned |= 1 << index;
    }

    public void UnlockTower(int index)
    {
        state.towerOwned |= 1 << index;
    }

    public void UnlockTrail(int index)
    {
        state.trailOwned |= 1 << index;
    }

    public void UnlockAbility(int index)
    {
        state.abilityOwned |= 1 << index;
    }
}
