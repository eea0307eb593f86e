using UnityEngine;

/// <summary>
/// The player's ship: it carries the gold that enemy kills grant and that towers cost.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [Header("Player Stats")]
    public int gold;

    public void Die()
    {
        Destroy(gameObject);
    }
}
