/*
 * While the ability button is held, the charge grows from TensionCost toward the owner's max
 * tension and the owner's tension is drained at the same rate. The charge fraction drives the
 * emissive colour and interpolates damage, knockback, radius, duration and camera shake between
 * min and max. The explosion is then spawned and set off. The instance is not destroyed on
 * completion, because ExplosionAttackObject destroys itself when its growth ends.
 */
using System.Collections;
using UnityEngine;

public class aa_ChargedExplosion : aa_Base
{
    [SerializeField] private float tensionDrainPerSecond;
    [SerializeField] private ExplosionStats minStats;
    [SerializeField] private ExplosionStats maxStats;
    [SerializeField, ColorUsage(true, true, 0.0f, 100.0f, 0.125f, 3f)] private Color minEmissive;
    [SerializeField, ColorUsage(true, true, 0.0f, 100.0f, 0.125f, 3f)] private Color maxEmissive;

    [System.Serializable]
    public class ExplosionStats
    {
        public float damages;
        public float radius;
        public float knockbackForce;
        public float explosionDuration;
        public p_CameraController.CameraShakeParameters cameraShakeParameters;
    }

    private ExplosionAttackObject explosion;

    /// <summary>
    /// Starts at TensionCost on each cast, so progress begins at 0.
    /// </summary>
    protected float explosionChargeTension;

    public override void CastAbility()
    {
        explosionChargeTension = TensionCost;
        StartCoroutine("AbilityCoroutine");
    }

    protected override IEnumerator AbilityCoroutine()
    {
        // Stays 0 if the loop never runs, for example when the button is already released, which
        // gives min stats.
        float progress = 0;

        // Charging stops when the button is released, the owner runs out of tension, or the charge
        // reaches the maximum.
        while (IsAbilityPressed && Owner.CurrentTension > 0 && explosionChargeTension < Owner.MaxTension)
        {
            explosionChargeTension = explosionChargeTension.AddWithLimit(tensionDrainPerSecond * Time.deltaTime, 0, Owner.MaxTension);
            Owner.CM.AddTension(-tensionDrainPerSecond * Time.deltaTime);

            // Fraction of the charge range: cost 20, max 100, charge 60 gives (60 - 20) / (100 -
            // 20) = 0.5.
            progress = (explosionChargeTension - TensionCost) / (Owner.MaxTension - TensionCost);

            Emissive = Color.Lerp(minEmissive, maxEmissive, progress);

            yield return new WaitForEndOfFrame();
        }

        // Spawned at the owner's body and parented under this ability's transform.
        abilityInstance = Instantiate(abilityModel, Owner.Body.position, Quaternion.identity, transform);
        explosion = abilityInstance.GetComponent<ExplosionAttackObject>();
        explosion.SetStats(Owner.Being, this, minStats.damages.Lerp(maxStats.damages, progress), minStats.knockbackForce.Lerp(maxStats.knockbackForce, progress), minStats.radius.Lerp(maxStats.radius, progress), minStats.explosionDuration.Lerp(maxStats.explosionDuration, progress));
        explosion.Explode();
        Owner.CC.Shake(p_CameraController.CameraShakeParameters.Lerp(minStats.cameraShakeParameters, maxStats.cameraShakeParameters, progress));

        yield return new WaitForEndOfFrame();
        // Completion waits one frame after the explosion starts.
        OnAbilityCompleted();
    }

    protected override void OnAbilityCompleted()
    {
        // The base call is skipped so abilityInstance is not destroyed; the explosion object
        // removes itself.
        Owner.SendMessage("OnAbilityCastComplete");
    }
}
