/*
 * Moves the visual onto the body every frame and, each physics step, turns the body toward its
 * target on the flat before copying that rotation to the visual.
 */
using UnityEngine;

public class e_Visual : e_Base
{
    [SerializeField] private float rotLerpSpeed = 0.2f;
    protected override void Update()
    {
        base.Update();
        PositionHandler();
    }

    protected virtual void FixedUpdate()
    {
        RotationHandler();
    }

    protected virtual void PositionHandler()
    {
        Visual.position = Body.position;
    }

    protected virtual void RotationHandler()
    {
        if (Target == null)
            return;

        if(!IsDead && rotLerpSpeed > 0)
            Body.rotation = Quaternion.Lerp(Body.rotation,Quaternion.LookRotation(ToTargetFlat), rotLerpSpeed);

        Visual.rotation = Body.rotation;
    }
}
