/// <summary>
/// Everything the game saves. Owned items and skills are bit sets: bit i set means item i is owned.
/// </summary>
[System.Serializable]
public class SaveState
{
    public int weaponOwned;
    public int shipOwned;
    public int towerOwned;
    public int trailOwned;
    public int abilityOwned;
    public int defensiveSkills;

    public int equipedAbilityIndex;
    public int equipedTowerIndex;
    public int controlMode;
    public bool hintsOn = true;

    // The weapon in each of the two slots; -1 is an empty slot.
    public int[] equipedWeapons = { 0, -1 };
    public int level = 1;
    public int xp;
    public int stagesCleared;
}
