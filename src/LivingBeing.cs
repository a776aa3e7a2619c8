/*
 * Tracks an entity's health between zero and its maximum, and routes damage, healing and death
 * through overridable methods. Awake caches the sibling Base and fills health, and Update drains
 * anything that has fallen below the map. TakeHit stamps the target on the HitSource and applies
 * the damage through AddHealth. When an attacker is given, it then messages that attacker with
 * OnKill if the target died, and with a success message for the hit type. AddHealth calls Death at
 * zero health, and the default Death destroys the object.
 */
using UnityEngine;

public class LivingBeing : MonoBehaviour
{
    [SerializeField]private float maxHealth, height;
    protected float curHealth;

    [SerializeField]private string entityName = "Being";


    public float MaxHealth => maxHealth;
    public float CurrentHealth => curHealth;
    public float Height => height;
    public string Name => entityName;
    public Base LinkedBase { get; protected set; }

    public bool IsDead => curHealth <= 0;
    /// <summary>
    /// BodyPos sits half of height up the body's up axis from the feet: an upright body at the
    /// origin with height 2 gives (0,1,0).
    /// </summary>
    public Vector3 BodyPos => LinkedBase.Body.position + LinkedBase.Body.up * height * 0.5f;
    public Vector3 FeetPos => LinkedBase.Body.position;

    protected virtual void Awake()
    {
        LinkedBase = GetComponent<Base>();

        curHealth = maxHealth;
    }

    protected virtual void Update()
    {
        // Anything below y = -10 counts as fallen off the map and loses all its health with a Fell
        // source that has no attacker.
        if(LinkedBase.Body.position.y < -10)
            AddHealth(-curHealth,new HitSource(HitSource.HitSourceType.Fell,null,null));
    }

    public virtual void TakeHit(LivingBeing attacker,HitSource source,float damages)
    {
        source.hitBeing = this;

        AddHealth(-damages,source);

        // OnKill goes out before the per-type message, so receivers of both already see IsDead
        // true; DontRequireReceiver lets attackers without a handler ignore it.
        if(IsDead && attacker != null)
            attacker.SendMessage("OnKill",source,SendMessageOptions.DontRequireReceiver);

        // Types not listed here, such as Fell and Collectable, send no success message.
        switch (source.type)
        {
            case HitSource.HitSourceType.Projectile:
                if(attacker != null)
                    attacker.SendMessage("OnProjectileHitSuccessful",source,SendMessageOptions.DontRequireReceiver);
            break;
            case HitSource.HitSourceType.ProjectileExplosion:
                if(attacker != null)
                    attacker.SendMessage("OnProjectileExplosionHitSuccessful",source,SendMessageOptions.DontRequireReceiver);
            break;
            case HitSource.HitSourceType.Ability:
                if(attacker != null)
                    attacker.SendMessage("OnAbilityHitSuccessful",source,SendMessageOptions.DontRequireReceiver);
            break;
            case HitSource.HitSourceType.Melee:
                if(attacker != null)
                    attacker.SendMessage("OnMeleeHitSuccessful",source,SendMessageOptions.DontRequireReceiver);
            break;
            case HitSource.HitSourceType.Dash:
                if(attacker != null)
                    attacker.SendMessage("OnDashHitSuccessful",source,SendMessageOptions.DontRequireReceiver);
            break;
        }
    }

    public virtual void AddHealth(float amount,HitSource source)
    {
        curHealth = Utilities.AddWithLimit(curHealth,amount,0,maxHealth,false);

        // Only a result of exactly zero calls Death.
        if(curHealth == 0)
            Death(source);
    }

    protected virtual void Death(HitSource source)
    {
        Destroy(gameObject);
    }

}
