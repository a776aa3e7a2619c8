/*
 * Runs the player's shooting, abilities, tension resource and dash hits. Each frame Update first
 * finds the enemy under the crosshair. While alive, Normal state can shoot and cast, Shooting
 * state can only cast, and both regenerate tension. Casting does neither until
 * OnAbilityCastComplete arrives, and when dead the player still shoots, at c_DeadCadency. Casts
 * spend tension; projectile hits, dash hits and kills add it through the messages sent by
 * LivingBeing.TakeHit. OnPlayerDash starts a per-frame overlap check that hits enemies while the
 * dash lasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class p_CombatManager : p_Base
{
    public enum CombatStateType { Normal, Shooting, Casting }

    [Header("Corn parameters")]
    [SerializeField] float c_Damages;
    /// <summary>
    /// Cadency values are shots per second: c_Cadency 4 allows one shot every 0.25 seconds.
    /// </summary>
    [SerializeField] float c_Cadency,c_DeadCadency,c_Speed,c_KnockbackForce,c_ShootDuration;

    [Header("Tension parameters")]
    [SerializeField] float t_Max;
    [SerializeField] float t_RegenPerSecond,t_TensionPerCorn,t_TensionPerKillFactor;

    [Header("Dash parameters")]
    [SerializeField] float d_Damages;
    /// <summary>
    /// d_HealthStealPercentOnKill is a percentage of the killed being's maximum health.
    /// </summary>
    [SerializeField] float d_LockDistance,d_KnockbackForce,d_TensionOnHit, d_HealthStealPercentOnKill;
    [SerializeField] GameObject d_ImpactModel;

    [Header("Attack Abilities")]
    [SerializeField] aa_Base rightAbility;
    [SerializeField] aa_Base leftAbility;
    [SerializeField] aa_Base ultimateAbility;

    [SerializeField] Transform bulletSpawn;
    [SerializeField] GameObject cornModel;
    [SerializeField] LayerMask whatIsTarget,whatIsEnemy;

    
    protected e_Being enemyUnderVisor;
    protected float curTension;
    protected CombatStateType curCombatState;
    protected aa_Base curAbility;

    [Header("Misc")]
    [SerializeField] float aimHelpSphereRadius = 0.5f;

    public e_Being EnemyUnderVisor => enemyUnderVisor;
    public Transform BulletSpawn => bulletSpawn;
    public float CurrentTension => curTension;
    public float MaxTension => t_Max;
    public CombatStateType State => curCombatState;
    public aa_Base CurrentAbility => curAbility;
    public float DashLockDistance => d_LockDistance;

    /// <summary>
    /// Starts at negative infinity so the cadency check never holds back the first shot.
    /// </summary>
    protected float lastShootTime = float.NegativeInfinity;

    void  Update()
    {
        EnemyUnderVisorhandler();

        if(!IsDead)
        {
            switch (curCombatState)
            {
                case CombatStateType.Normal:
                    ShootHandler();
                    AbilityHandler();

                    AddTension(t_RegenPerSecond * Time.deltaTime);
                break;

                case CombatStateType.Shooting:
                    AbilityHandler();
                    AddTension(t_RegenPerSecond * Time.deltaTime);
                break;
            }
        }
        else
        {
            ShootHandler();
        }
    }   

    void EnemyUnderVisorhandler()
    {
        RaycastHit hit;
        // A thin ray is tried first; only on a miss does a sphere of aimHelpSphereRadius widen the
        // search. Either hit resolves to the e_Being on the collider or its parents, which may be
        // null.
        Physics.Raycast(CamRayPivot.position,CamRayPivot.forward,out hit,100,whatIsEnemy);

        if(hit.collider != null)
            enemyUnderVisor = hit.collider.GetComponentInParent<e_Being>();
        else
        {
            Physics.SphereCast(CamRayPivot.position,aimHelpSphereRadius,CamRayPivot.forward,out hit,100,whatIsEnemy);

            if(hit.collider != null)
                enemyUnderVisor = hit.collider.GetComponentInParent<e_Being>();
            else
                enemyUnderVisor = null;
        }
    }

    void ShootHandler()
    {
        if(Master != null && Master.Shoot)
        {
            // The interval is the reciprocal of the cadency for the current alive or dead state.
            if(Time.time > lastShootTime + (1 / (!IsDead ? c_Cadency : c_DeadCadency)))
            {
                lastShootTime = Time.time;

                GameObject corn = Instantiate(cornModel, bulletSpawn.position, bulletSpawn.rotation,Game_Manager.ProjectileHolder);

                // With an enemy under the visor, the shot aims at its body position raised by half
                // its height, ignoring whatever lies between.
                if(enemyUnderVisor != null)
                    corn.GetComponent<Rigidbody>().velocity = ((enemyUnderVisor.LinkedBase.Body.position + (Vector3.up * enemyUnderVisor.Height/2)) - bulletSpawn.position).normalized * c_Speed;
                else
                {
                    RaycastHit hit;
                    Physics.Raycast(CamRayPivot.position,CamRayPivot.forward,out hit,100,whatIsTarget);
                    // Otherwise it aims at the whatIsTarget surface that the camera ray hits, or
                    // straight along the camera's forward when nothing is hit within 100 units.
                    if(hit.collider == null)
                        corn.GetComponent<Rigidbody>().velocity = CamRayPivot.forward * c_Speed;
                    else
                        corn.GetComponent<Rigidbody>().velocity = (hit.point - bulletSpawn.position).normalized * c_Speed;

                    
                }

                // The model faces the camera's forward even when its velocity points elsewhere.
                corn.transform.LookAt(corn.transform.position + CamRayPivot.forward);

                corn.GetComponent<prjc_Base>().SetStats(Being,c_Damages,c_KnockbackForce);
                // Shooting holds the Shooting state for c_ShootDuration; each shot starts another
                // return timer, so the first to finish sets Normal unless a cast has begun.
                curCombatState = CombatStateType.Shooting;

                StartCoroutine(ReturnToNormalState(c_ShootDuration));
                // Sent without DontRequireReceiver, unlike the hit messages.
                SendMessage("OnPlayerShoot");

            }
        }
    }

    void AbilityHandler()
    {
        if(Master == null) return;
        // Right comes first, then left, then ultimate, and at most one ability is cast per frame.
        // A pressed right ability that costs too much does not fall through to left.
        if(Master.CastRightAbility && rightAbility != null)
        {
            if(rightAbility.TensionCost <= curTension)
                CastAbility(rightAbility);
        }

        else if(Master.CastLeftAbility && leftAbility != null)
        {
            if(leftAbility.TensionCost <= curTension)
                CastAbility(leftAbility);
        }

        else if(Master.CastUltimate && ultimateAbility != null && ultimateAbility.TensionCost <= curTension)
            CastAbility(ultimateAbility);
    }

    void OnAbilityCastComplete()
    {
        curCombatState = CombatStateType.Normal;
        curAbility = null;
    }

    IEnumerator ReturnToNormalState(float time)
    {
        yield return new WaitForSeconds(time);
        if(curCombatState == CombatStateType.Shooting)
            curCombatState = CombatStateType.Normal;
    }

    void CastAbility(aa_Base ability)
    {
        // CastAbility itself does not check the cost; AbilityHandler does that before calling it.
        AddTension(-ability.TensionCost);

        ability.CastAbility();
        curCombatState = CombatStateType.Casting;
        curAbility = ability;
    }

    public void AddTension(float tension)
    {
        // Passes bounds of 0 and MaxTension, and is used for both gains and costs.
        curTension = Utilities.AddWithLimit(curTension,tension,0,MaxTension,false);
    }

    void OnProjectileHitSuccessful(HitSource source)
    {
        AddTension(t_TensionPerCorn);
    }

    void OnKill(HitSource source)
    {
        e_Being killedBeing;
        // Kill tension is the killed enemy's TensionOnKilled times source.AbilityFactor: 10 and
        // 1.5 give 15. It is added only when hitBeing resolves to a non-null e_Being.
        if(killedBeing = (e_Being)source.hitBeing)
            AddTension(killedBeing.TensionOnKilled * source.AbilityFactor);
    }

    void OnPlayerDash()
    {
        StartCoroutine(DashHitCoroutine());
    }

    IEnumerator DashHitCoroutine()
    {
        while (IsDashing)
        {
            // Runs every frame while IsDashing holds. Each frame only colliders[0] is used, and
            // nothing records earlier hits between frames.
            Collider[] colliders = Physics.OverlapSphere(DashCollPos,DashColl.radius,whatIsEnemy);

            if(colliders.Length > 0)
            {
                e_Being being;
                if(being = colliders[0].GetComponentInParent<e_Being>())
                {
                    HitSource source = new HitSource(HitSource.HitSourceType.Dash,Being,null);
                    // Knockback pushes the enemy away from the player's body along the line
                    // between them.
                    being.TakeHit(Being,source,d_Damages,(being.LinkedBase.Body.position - Body.position).normalized,d_KnockbackForce);
                    AddTension(d_TensionOnHit);
                    // The impact effect faces from the body toward the dash collider.
                    Instantiate(d_ImpactModel,DashCollPos,Quaternion.LookRotation(DashColl.transform.position - Body.position),Game_Manager.FxHolder);
                }

            }

            yield return null;
        }
    }

    void OnDashHitSuccessful(HitSource hit)
    {
        // Steals health only when the dash hit killed: 20 percent of a 50 max-health enemy heals
        // 10.
        if(hit.hitBeing.IsDead)
            Being.AddHealth(hit.hitBeing.MaxHealth * (d_HealthStealPercentOnKill / 100),new HitSource(HitSource.HitSourceType.Dash,null,null));
            
    }

    public bool IsAbilityPressed(aa_Base ability)
    {
        // Any ability that is neither left nor right, null included, reports the ultimate's held
        // state.
        if(ability == leftAbility)
            return Master.LeftAbilityHeld;

        else if (ability == rightAbility)
            return Master.RightAbilityHeld;

        else
            return Master.UltimateAbilityHeld;
    }
}
