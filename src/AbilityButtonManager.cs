/*
 * Keeps the ability buttons in step with the save by showing the ones it marks as owned and hiding
 * the rest.
 */
using UnityEngine;

public class AbilityButtonManager : MonoBehaviour
{
    [Header("Ability Buttons")]
    public GameObject[] abilityButtons;

    private void Start()
    {
        // Polls from the first frame and then every 0.25 s. abilityButtons[i] is tied to ability
        // index i.
        InvokeRepeating("AbilityCheck", 0, 0.25f);
    }

    void AbilityCheck()
    {
        for (int i = 0; i < abilityButtons.Length; i++)
        {
            if (SaveManager.Instance.IsAbilityOwned(i))
            {
                abilityButtons[i].SetActive(true);
            }
            else
            {
                abilityButtons[i].SetActive(false);
            }
        }
    }
}
