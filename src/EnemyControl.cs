using UnityEngine;

/// <summary>
/// An enemy's health; on death it grants its gold to the player and is destroyed.
/// </summary>
public class EnemyControl : MonoBehaviour
{
    [Header("Enemy Stats")]
    public float health;
    public int gold;

    public void TakeDamage(float damage, bool fromPlayer)
    {
        // A dying enemy stays in the scene until the frame ends; later hits must not pay its gold
        // again.
        if (health <= 0)
        {
            return;
        }

        health -= damage;

        if (health <= 0)
        {
            PlayerController player = FindObjectOfType<PlayerController>();

            if (player != null)
            {
                player.gold += gold;
            }

            Destroy(gameObject);
        }
    }
}
