/*
 * Turret shot, pushed forward along its local up axis by a single impulse at start. It damages the
 * enemies or explosive barrels it strikes, and it ends on impact, when its bounces are used up, or
 * when its lifetime runs out. A blast projectile instead explodes on its first frame, damaging
 * every Enemy-tagged collider within blastRadius of its spawn point. Every ending spawns an effect
 * before the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretProjectile : MonoBehaviour
{


    #region Attributes 

    [Header("Projectile Attributes")]
    public float damage = 20f;
    public float speed = 1f;
    public float lifetime = 5f;
    public float blastRadius = 1f;
    public float numberOfBounces;
    [Header("Special Attributes")]
    public bool blast;
    public GameObject bigBlastEffect;
    public GameObject bigestBlastEffect;

    [Header("Unity Setup")]
    public Rigidbody2D rb;
    public GameObject hitEffect;
    public GameObject bounceEffect;

    [Header("Old Cosmetic Arrays")]
    public GameObject[] hitEffects;
    public GameObject[] bounceEffects;

    private Vector3 impactPosition;

    /// <summary>
    /// Set by Hit and Blast so the lifetime coroutine does not add a second effect.
    /// </summary>
    private bool alreadyDestroyed;

    #endregion

    void Start()
    {
        StartCoroutine(StartLifetime());

        // Skill 11 sets mass to 15 and the impulse to speed * 30, which gives a starting velocity
        // of 30 * speed / 15 = 2 * speed.
        if (SaveManager.Instance.IsDefensiveSkillUnlocked(11))
        {
            rb.mass = 15f;
            rb.AddRelativeForce(Vector2.up * speed * 15f * 2f, ForceMode2D.Impulse);
        }
        else
        {
            rb.AddRelativeForce(Vector2.up * speed, ForceMode2D.Impulse);
        }

        if (blast)
        {
            Blast();
        }     
    }

    void Blast()
    {
        alreadyDestroyed = true;

        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, blastRadius);

        for (int g = 0; g < hitColliders.Length; g++)
        {
            if (hitColliders[g].CompareTag("Enemy"))
            {
                hitColliders[g].GetComponentInParent<EnemyControl>().TakeDamage(damage, false);
            }
        }

        // The effect size follows the same skill 5, then skill 2 order as the blastRadius boost
        // applied in Turret.
        if (SaveManager.Instance.IsDefensiveSkillUnlocked(5))
        {
            Instantiate(bigestBlastEffect, transform.position, Quaternion.identity);
        }
        else if (SaveManager.Instance.IsDefensiveSkillUnlocked(2))
        {
            Instantiate(bigBlastEffect, transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(hitEffect, transform.position, Quaternion.identity);
        }

        Destroy(gameObject);
    }

    private void Update()
    {
      
        // The shot ends on the next frame once the bounce count drops below zero. For example,
        // numberOfBounces 2 allows two bounce effects, and the third collision takes the count to
        // -1.
        if (numberOfBounces < 0)
        {
            Hit();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
       
        // The contact point is stored for Hit, which places its effect there.
        impactPosition = collision.contacts[0].point;

        if (collision.collider.CompareTag("Enemy"))
        {       
            collision.collider.GetComponentInParent<EnemyControl>().TakeDamage(damage, false);
            Hit();
        }
        else if (collision.collider.CompareTag("Explosive Barrel"))
        {
            collision.collider.GetComponent<ExplosiveBarrel>().TakeDamage(damage);
            Hit();
        }


        // A collision that already called Hit still reaches this point, because Destroy takes
        // effect only after the current frame's updates.
        if (numberOfBounces != 0)
        {
            Instantiate(bounceEffect, impactPosition, Quaternion.identity);
        }
        numberOfBounces--;
    }

    public void Hit()
    {
        alreadyDestroyed = true;

        Instantiate(hitEffect, impactPosition, Quaternion.identity);     
        Destroy(gameObject);
       
    }

    IEnumerator StartLifetime()
    {
        yield return new WaitForSeconds(lifetime);

        if (!alreadyDestroyed)
        {
            Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, blastRadius);
    }
}
