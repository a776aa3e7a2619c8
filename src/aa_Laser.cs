/*
 * Spawns the laser, applies its stats and shakes the camera once at cast. Then every frame for
 * duration plus fade it re-aims from the bullet spawn toward the camera's target point and exposes
 * where the beam stopped as LookPoint. After that it completes through the base method, which
 * destroys the laser instance.
 */
using System.Collections;
using UnityEngine;

public class aa_Laser : aa_Base
{
    [SerializeField] private float a_Duration;
    [SerializeField] private float a_FadeDuration;
    [SerializeField] private float a_Damages;
    [SerializeField] private float a_KnockbackForce;
    [SerializeField] private p_CameraController.CameraShakeParameters a_CameraShakeParameters;
    [SerializeField] private LayerMask whatIsCollider;

    private LaserAttackObject laser;

    public override void CastAbility()
    {
        abilityInstance = Instantiate(abilityModel, Owner.Body.position, Quaternion.identity, transform);
        laser = abilityInstance.GetComponent<LaserAttackObject>();
        laser.SetStats(Owner.Being, this, a_Damages, a_KnockbackForce);
        Owner.CC.Shake(a_CameraShakeParameters);
        StartCoroutine("AbilityCoroutine");
    }

    protected override IEnumerator AbilityCoroutine()
    {
        float count = 0;

        // During the last a_FadeDuration seconds the alpha falls linearly; with duration 2 and
        // fade 0.5, count 2.25 gives alpha 0.5.
        while (count < a_Duration + a_FadeDuration)
        {
            Vector3 direction = Owner.CamTargetPoint(whatIsCollider) - Owner.BulletSpawn.position;
            Vector3 lookPoint;

            laser.SetTransform(Owner.BulletSpawn.position, direction, out lookPoint);

            LookPoint = lookPoint;

            if (count > a_Duration)
            {
                float a = 1 - (count - a_Duration) / a_FadeDuration;
                laser.SetAlpha(a);
            }

            // Yielding null runs one SetTransform per frame, matching the deltaTime scaling of its
            // damage.
            yield return null;
            count += Time.deltaTime;
        }

        OnAbilityCompleted();
    }

}
