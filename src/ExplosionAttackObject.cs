/*
 * Grows a sphere from its starting scale to a diameter of twice the radius, damaging each enemy it
 * touches once and killing projectiles, then destroys its own GameObject. Call SetStats before
 * Explode, because the coroutine reads radius, duration and damage while it runs. Enemies and
 * projectiles are only hit during the first explosionDuration seconds. The extra quarter of that
 * time only runs the scale and alpha updates, with the scale held at its goal because Vector3.Lerp
 * clamps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionAttackObject : AttackObjectBase
{
    protected float radius;
    protected float explosionDuration;

    /// <summary>
    /// Exponent applied to the elapsed fraction of the duration; with 0.5, a quarter of the way
    /// through gives progress 0.5, so growth is fast early and slows down.
    /// </summary>
    [SerializeField] private float linearity = 0.5f;

    public void SetStats(p_Being owner, aa_Base ability, float damages, float knockbackForce, float radius, float explosionDuration)
    {
        base.SetStats(owner, ability, damages, knockbackForce);
        this.radius = radius;
        this.explosionDuration = explosionDuration;
    }

    public void Explode()
    {
        StartCoroutine(ExplosionCoroutine());
    }

    private IEnumerator ExplosionCoroutine()
    {
        Vector3 startScale = transform.localScale;
        Vector3 goalScale = Vector3.one * radius * 2;

        // The overlap test runs every frame and an enemy can own several colliders, so this list
        // keeps each enemy to one hit per explosion.
        List<e_Being> alreadyHit = new List<e_Being>();

        float count = 0;
        float progress = 0;

        while (count < explosionDuration * 1.25f)
        {
            progress = Mathf.Pow(count / explosionDuration, linearity);
            transform.localScale = Vector3.Lerp(startScale, goalScale, progress);
            SetAlpha((1 - progress) * 0.2f);

            if (count < explosionDuration)
            {
                // The test radius is half the current x scale, so it follows the visible growth
                // and reaches the full radius when the scale reaches goalScale.
                Collider[] colliders = Physics.OverlapSphere(transform.position, transform.localScale.x * 0.5f, Game_Manager.GetLayerMask(Game_Manager.LayerMaskType.EnemyBodyAndProjectiles));
                foreach (Collider c in colliders)
                {
                    e_Being enemy;
                    if (enemy = c.GetComponentInParent<e_Being>())
                    {
                        if (!alreadyHit.Contains(enemy))
                        {
                            alreadyHit.Add(enemy);
                            // Knockback pushes from the explosion centre toward the enemy's body.
                            enemy.TakeHit(owner, new HitSource(HitSource.HitSourceType.Ability, Ability), damages, (enemy.LinkedBase.Body.position - transform.position).normalized, knockbackForce);
                        }
                    }

                    prjc_Base prjc;
                    // Projectiles are matched on the collider itself, not its parents, and this
                    // check runs whether or not an enemy was found.
                    if (prjc = c.GetComponent<prjc_Base>())
                    {
                        prjc.Death();
                    }
                }
            }

            yield return new WaitForEndOfFrame();
            // Time is added after the yield, so the first frame runs with progress 0 at the
            // starting scale.
            count += Time.deltaTime;
        }

        Destroy(gameObject);
    }
}
