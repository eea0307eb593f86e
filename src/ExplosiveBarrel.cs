using UnityEngine;

/// <summary>
/// Barrel that explodes when its health runs out, damaging every enemy within blastRadius.
/// </summary>
public class ExplosiveBarrel : MonoBehaviour
{
    [Header("Barrel Settings")]
    public float health;
    public float damage;
    public float blastRadius;

    public void TakeDamage(float amount)
    {
        // Already exploded this frame; it is destroyed when the frame ends.
        if (health <= 0)
        {
            return;
        }

        health -= amount;

        if (health <= 0)
        {
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, blastRadius);

            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i].CompareTag("Enemy"))
                {
                    hitColliders[i].GetComponentInParent<EnemyControl>().TakeDamage(damage, false);
                }
            }

            Destroy(gameObject);
        }
    }
}
