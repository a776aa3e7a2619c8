/*
 * Drives a tank's visual meshes from the bodies of its e_TankIA and animates cannon recoil. Awake
 * finds the Turret and Canon children under Visual and records the cannon body's starting local
 * position. RotationHandler, run from the base FixedUpdate, copies the body, turret and cannon
 * rotations and the cannon position onto the visuals. OnShoot, received as a message, restarts
 * ShootCoroutine, which moves the cannon body back and returns it, and the visual follows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class e_TankVisual : e_Visual
{
    public e_TankIA IA { get; protected set; }
    public Transform TurretVisual { get; protected set; }
    public Transform CanonVisual { get; protected set; }
    protected Vector3 CanonStartLocalPos;
    /// <summary>
    /// Linearity values are exponents on normalised time: 1 is linear, below 1 eases out and above
    /// 1 eases in.
    /// </summary>
    [SerializeField] protected float shootCanonBackDistance = 0.5f,shootCanonBackTime= 0.2f, shootCanonBackLinearity = 0.5f,shootCanonForwardTime = 2f, shootCanonForwardLinearity = 2f;

    protected override void Awake()
    {
        base.Awake();

        IA = GetComponent<e_TankIA>();
        TurretVisual = Visual.Find("Turret");
        CanonVisual = TurretVisual.Find("Canon");


        CanonStartLocalPos = IA.CanonBody.localPosition;
    }

    protected override void RotationHandler()
    {
        base.RotationHandler();

        Visual.rotation = Body.rotation;
        TurretVisual.rotation = IA.TurretBody.rotation;
        CanonVisual.rotation = IA.CanonBody.rotation;
        CanonVisual.position = IA.CanonBody.position;
    }

    protected void OnShoot()
    {
        // Stopping first means a shot during recoil restarts from the rest pose instead of running
        // two recoils at once.
        StopCoroutine("ShootCoroutine");
        StartCoroutine("ShootCoroutine");
    }

    IEnumerator ShootCoroutine()
    {
        // The offset is in local space, so the cannon slides back along its parent's forward axis.
        Vector3 target = CanonStartLocalPos - Vector3.forward * shootCanonBackDistance;
        float count = 0,progress = 0;

        while (count < shootCanonBackTime)
        {
            progress = Mathf.Pow(count / shootCanonBackTime, shootCanonBackLinearity);

            IA.CanonBody.localPosition = Vector3.Lerp(CanonStartLocalPos, target, progress);

            yield return null;
            count += Time.deltaTime;
        }

        count = 0;

        while (count < shootCanonForwardTime)
        {
            progress = Mathf.Pow(count / shootCanonForwardTime, shootCanonForwardLinearity);

            IA.CanonBody.localPosition = Vector3.Lerp(target, CanonStartLocalPos, progress);

            yield return null;
            count += Time.deltaTime;
        }

        // Snaps to rest, since the loop exits before progress reaches 1.
        IA.CanonBody.localPosition = CanonStartLocalPos;
    }
}
