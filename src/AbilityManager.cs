using UnityEngine;

/// <summary>
/// Owns the special ability's state; ActivateAbility is the special ability button's handler.
/// </summary>
public class AbilityManager : MonoBehaviour
{
    [Header("Ability State")]
    public bool abilityActive;

    public void ActivateAbility()
    {
        abilityActive = true;
    }
}
