/*
 * Makes a being explode on death: Death spawns explosionModel at the body position under
 * Game_Manager.FxHolder, flags hasExploded, then runs the inherited death.
 */
using UnityEngine;

public class e_VehicleBeing : e_Being
{
    [SerializeField]protected GameObject explosionModel;
    protected bool hasExploded;

    protected virtual void Explode()
    {
        hasExploded = true;
        Instantiate(explosionModel,LinkedBase.Body.position,Quaternion.identity,Game_Manager.FxHolder);
    }

    protected override void Death(HitSource source)
    {
        Explode();
        base.Death(source);
    }
}
