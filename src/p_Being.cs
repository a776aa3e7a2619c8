/*
 * Adds player rules to health. Hits carry knockback and are ignored while dashing, and health
 * pickups heal. Death reloads scene index 1 for a single player, or once every p_Being in the
 * scene is dead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class p_Being : LivingBeing
{
    public p_Base LinkedPlayer { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        LinkedPlayer = (p_Base)LinkedBase;
    }


    public void TakeHit(LivingBeing attacker,HitSource source, float damages, Vector3 knockbackDir, float knockbackForce)
    {      

        // While dashing the hit is dropped entirely: no knockback, no damage and no messages to
        // the attacker.
        if(LinkedPlayer.IsDashing)
            return;

        // Knockback is added before damage, so it still applies on a lethal hit.
        LinkedBase.R.velocity += knockbackDir * knockbackForce;
        base.TakeHit(attacker,source,damages);

    }

    protected override void Death(HitSource source)
    {
        SendMessage("OnDeath",source);

        if(Game_Manager.PlayerNumber == 1)
        {
            EnemySpawnManager.curEnemyCount = 0;
            SceneManager.LoadScene(1);
        }
        else
        {
            // Any living player cancels the reload; the dying one already reports IsDead, since
            // its health is zero.
            foreach (p_Being being in FindObjectsOfType<p_Being>())
            {
                if(!being.IsDead)
                    return;
            }

            EnemySpawnManager.curEnemyCount = 0;
            SceneManager.LoadScene(1);

        }

        
    }

    protected void OnCollectablePicked(CollectableBase collectable)
    {
        switch (collectable.EffectType)
        {
            case CollectableBase.CollectableEffect.Life:
                AddHealth(collectable.Value,new HitSource(HitSource.HitSourceType.Collectable,collectable,null));
                break;
            
        }


    }

    [ContextMenu("Revive")]
    void Revive()
    {
        AddHealth(10000,new HitSource(HitSource.HitSourceType.Collectable,null,null));
    }


    
}
