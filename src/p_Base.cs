/*
 * Gathers the player's scene references and exposes state owned by its movement and combat
 * components as read-only properties. Awake finds the camera chain CamPivot, CamOffsetPivot,
 * RayPivot and Camera, plus the body colliders, by child name, so the hierarchy must use those
 * names. It also fetches the sibling PlayerController, p_MovementController, p_CombatManager and
 * p_CameraController. The forwarding properties read MC and CM directly, so those components must
 * be present.
 */
using UnityEngine;

public class p_Base : Base
{
    public Transform CamPivot { get; protected set; }
    public Transform CamOffsetPivot { get; protected set; }
    public Transform CamRayPivot { get; protected set; }
    public Transform Cam_t { get; protected set; }
    public Camera Cam { get; protected set; }
    public PlayerController Master { get; protected set; }
    public CapsuleCollider BodyColl { get; protected set; }
    public SphereCollider FeetColl { get; protected set; }
    public SphereCollider DashColl { get; protected set; }
    /// <summary>
    /// The dash probe sits ahead of the body along the current velocity, at the length of
    /// DashColl's local offset; at zero velocity normalized gives zero, so it sits on the body.
    /// </summary>
    public Vector3 DashCollPos => Body.position + R.velocity.normalized * DashColl.transform.localPosition.magnitude;

    public p_MovementController MC { get; protected set; }
    public p_CameraController CC { get; protected set; }
    public p_CombatManager CM { get; protected set; }
    /// <summary>
    /// Casts the Being held by Base, so the player's being component must be a p_Being.
    /// </summary>
    public p_Being Being => (p_Being)base.Being;

    public bool Grounded => MC.grounded;
    public bool IsDashing => MC.IsDashing;
    public Vector3 MoveDirection => MC.MoveDirection;
    public float JumpPowerProgress => MC.JumpPowerProgress;
    public bool OldGrounded => MC.OldGrounded;
    public float CurrentStamina => MC.CurrentStamina;
    public float MaxStamina => MC.MaxStamina;
    public float DashCurrentCooldown => MC.DashCurrentCooldown;
    public bool DashLocked => MC.DashLocked;
    public e_Being EnemyLocked => MC.EnemyLocked;

    

    public e_Being EnemyUnderVisor => CM.EnemyUnderVisor;
    public Transform BulletSpawn => CM.BulletSpawn;
    public float CurrentTension => CM.CurrentTension;
    public float MaxTension => CM.MaxTension;
    public p_CombatManager.CombatStateType CombatState => CM.State;
    public aa_Base CurrentAbility => CM.CurrentAbility;
    public float DashLockDistance => CM.DashLockDistance;
    public bool EnemyLockable
    {
        get
        {
            // Locking needs the dash cooldown value to be exactly 1 and the enemy under the
            // crosshair to be within DashLockDistance, measured between body centres.
            if(EnemyUnderVisor == null || DashCurrentCooldown != 1)
                return false;

            return Vector3.Distance(EnemyUnderVisor.BodyPos,Being.BodyPos) <= DashLockDistance;
        }
    }

    

    /// <summary>
    /// Casts 100 units along the ray pivot's forward; on a miss it returns the point 100 units
    /// ahead, so both paths give an aim point.
    /// </summary>
    public Vector3 CamTargetPoint(LayerMask colliders)
    {
        RaycastHit hit;
        Physics.Raycast(CamRayPivot.position,CamRayPivot.forward,out hit,100,colliders);

        if(hit.collider == null)
            return CamRayPivot.position + CamRayPivot.forward * 100;

        else return hit.point;

    }

    protected override void Awake()
    {
        base.Awake();

        VisualBody = Visual.Find("Chicken");
        Master = GetComponent<PlayerController>();
        CamPivot = transform.Find("CamPivot");
        CamOffsetPivot = CamPivot.Find("CamOffsetPivot");
        CamRayPivot = CamOffsetPivot.Find("RayPivot");
        Cam_t = CamRayPivot.Find("Camera");
        Cam = Cam_t.GetComponent<Camera>();
        BodyColl = Body.Find("BodyColl").GetComponent<CapsuleCollider>();
        FeetColl = Body.Find("FeetColl").GetComponent<SphereCollider>();
        DashColl = Body.Find("DashColl").GetComponent<SphereCollider>();

        MC = GetComponent<p_MovementController>();
        CM = GetComponent<p_CombatManager>();
        CC = GetComponent<p_CameraController>();

    }

}
