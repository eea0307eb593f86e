/*
 * Auto-targeting turret. Each frame it scans a circle of radius range for Enemy-tagged colliders,
 * keeps the nearest one that a raycast reaches, turns toward it unless static, and fires from
 * every fire point when not reloading. A Reload coroutine spaces the shots by fire rate. Each
 * projectile gets this turret's damage and a blast radius scaled by unlocked defensive skills.
 * TurretBox sets damage, fireRate, lookSpeed and range on the spawned turret.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Turret : MonoBehaviour
{
    #region Attributes

    [Header("Turret Settings")]
    public int damage;
    public int lookSpeed;
    public float fireRate;
    public float range;

    [Header("Special Settings")]
    public bool isStatic;

    [Header("Unity Setup")]
    public Transform[] firePoints;
    public GameObject projectile;
    public AudioSource shootSound;

    /// <summary>
    /// Last accepted target position. It is kept between frames, so while any collider is in range
    /// but no target is found, the turret keeps turning toward the old position.
    /// </summary>
    Vector3 target;
    bool reloading;

    RaycastHit2D targetCheck;

    Collider2D enemyCollider;

    int layerMask;

    #endregion

    private void Start()
    {
        // inverting the mask to ignore certain layers during raycast
        layerMask = 11508992;
        layerMask = ~layerMask;
    }

    private void CastRays()
    {
        if(enemyCollider != null)
        {
            // The ray runs from the turret toward enemyCollider with no length limit, and the
            // inverted mask skips the excluded layers. The first collider the ray hits decides
            // whether the line is clear.
            targetCheck = Physics2D.Raycast(transform.position, enemyCollider.transform.position - transform.position, Mathf.Infinity, layerMask);
        }
    }

    private void Update()
    {
        bool targetFound = false;

        Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, range);

        if (hitColliders.Length > 0)
        {
            float closestEnemy = Mathf.Infinity;

            foreach (var hitCollider in hitColliders)
            {
                float distanceToEnemy = Vector3.Distance(hitCollider.transform.position, transform.position);

                if (hitCollider.CompareTag("Enemy"))
                {
                    enemyCollider = hitCollider;

                    if (distanceToEnemy < closestEnemy)
                    {
                        // Each closer enemy gets its own ray, so a hidden one is never taken.
                        CastRays();
                        // The hit counts when the ray's first collider is tagged Enemy, even if
                        // that collider is not the one being checked.
                        if(targetCheck.collider != null)
                        {
                             if (targetCheck.collider.CompareTag("Enemy"))
                             {
                                targetFound = true;
                                target = hitCollider.transform.position;
                                closestEnemy = distanceToEnemy;
                             }
                            
                        }

                    }
                }

            }

            if (!isStatic)
            {
                Vector3 targetDirection = target - transform.position;
                float angle = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;

                // Atan2 gives the angle from the +x axis, and subtracting 90 lines up the sprite's
                // up axis with the target. For example, a target straight above gives 90 - 90 = 0.
                Quaternion rotation = Quaternion.Euler(0f, 0f, angle - 90f);

                // Eases toward the target each frame. For example, lookSpeed 5 at 60 fps closes
                // about 8% of the remaining turn per frame.
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, lookSpeed * Time.deltaTime);
            }


        }

        if (!reloading && targetFound)
        {
            ShootEnemy();
        }

    }

    void ShootEnemy()
    {
        // Reload runs up to its first yield here, so reloading is already true on return. That
        // blocks further shots for 1 / fireRate seconds, e.g. 0.5 s at fireRate 2.
        StartCoroutine(Reload());

        shootSound.Play();

        for (int i = 0; i < firePoints.Length; i++)
        {
            GameObject newProjectile = Instantiate(projectile, firePoints[i].position, firePoints[i].transform.rotation);

            newProjectile.GetComponent<TurretProjectile>().damage = damage;

            // Skill 5 takes precedence over skill 2, so the blast multipliers do not stack: 1.5
            // with skill 5, otherwise 1.2 with skill 2.
            if (SaveManager.Instance.IsDefensiveSkillUnlocked(5))
            {
                newProjectile.GetComponent<TurretProjectile>().blastRadius *= 1.5f;
            }
            else if (SaveManager.Instance.IsDefensiveSkillUnlocked(2))
            {
                newProjectile.GetComponent<TurretProjectile>().blastRadius *= 1.2f;
            }
        }
    }

    IEnumerator Reload()
    {
        reloading = true;
        yield return new WaitForSeconds(1 / fireRate);
        reloading = false;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, range);
    }


}
