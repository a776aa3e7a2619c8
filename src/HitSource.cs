/*
 * Records what caused a hit: a category, an optional source object and an optional being.
 */
using UnityEngine;

[System.Serializable]
public class HitSource
{
    public enum HitSourceType { Projectile, ProjectileExplosion, Ability, Melee, Dash, Fell, Collectable }

    public HitSource(HitSourceType type, Object sourceObject = null, LivingBeing hitBeing = null)
    {
        this.type = type;
        this.sourceObject = sourceObject;
        this.hitBeing = hitBeing;
    }

    public HitSourceType type;
    public Object sourceObject;
    public LivingBeing hitBeing;

    /// <summary>
    /// For Ability hits the source object is read as an aa_Base and its tension gain factor is
    /// returned; every other type gives 1.
    /// </summary>
    public float AbilityFactor { get { return type == HitSourceType.Ability ? (sourceObject as aa_Base).TensionGainedFactor : 1; } }
}
