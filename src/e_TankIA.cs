using UnityEngine;
using UnityEngine.AI;

//Cette class gère la rotation des différents composants d'un Tank d'ennemi, ainsi que son système de tir


public class e_TankIA : e_GroundedIA
{
	public MeshCollider BodyColl { get; protected set; }
	public CapsuleCollider FeetColl { get; protected set; }
	public Transform TurretBody { get; protected set; } //Réfère à la tourelle du tank
	public Transform CanonPivot { get; protected set; } //Réfère à la partie 'pivot' du canon du tank. Ce pivot n'effectue que des rotations selon l'axe X (Haut, Bas)
	public Transform CanonBody { get; protected set; } //Réfère à la partie 'corps' du canon du tank. Celle ci est géré directement par 'CanonPivot'
	public Transform BulletSpawn { get; protected set; } //Réfère à la bouche d'où le projectile est envoyé

	protected Quaternion TurretToTarget { get { return Quaternion.LookRotation((TargetFeetPos.SetY(TurretBody.position.y) - TurretBody.position)); } }
	/// <summary>
	/// Only the pitch of the look rotation is kept, because the turret supplies the yaw.
	/// </summary>
	protected Quaternion CanonToTargetOnlyX { get { return Quaternion.Euler(Quaternion.LookRotation(TargetBodyPos - CanonPivot.position).eulerAngles.SetY(0).SetZ(0)); } }
	protected Quaternion CanonToTarget { get { return Quaternion.LookRotation(TargetBodyPos - CanonPivot.position);} } 

	//On paramètre les dégâts, la force d'impulsion sur le joueur, et la cadence de tir du projectile 

	[SerializeField] protected float projectileDamages;
	[SerializeField] protected float projectileKnockbackForce;
	[SerializeField] protected float shootCadency;
	[SerializeField] protected GameObject projectileModel;

	[SerializeField] protected float turretRotSpeed = 1;
	[SerializeField] protected float canonRotSpeed = 1;
	[Header("Combat Parameters")]
	[SerializeField] protected float shootRotThreshold = 1;
	/// <summary>
	/// Forward launch speed of the shell.
	/// </summary>
	[SerializeField] protected float projectileSeed = 100;
	[SerializeField] protected float projectileCompensateWithDistance = 1;
	[SerializeField] protected float projectileCompensateWithDistanceLinearity = 2;

	protected Vector3 BulletVelocity
	{
		get
		{
			// The extra upward speed grows with distance; for example factor 1, exponent 2 and
			// distance 10 add 100 upward.
			return BulletSpawn.forward * projectileSeed + Vector3.up * Mathf.Pow(projectileCompensateWithDistance * Vector3.Distance(BulletSpawn.position, TargetBodyPos), projectileCompensateWithDistanceLinearity);
		}
	}


	protected float lastShootTime = -Mathf.Infinity;

	protected override void Awake()
	{
		base.Awake();
		// The prefab's BodyColl must be a MeshCollider or this cast throws.
		BodyColl = (MeshCollider)base.BodyColl;
		FeetColl = Body.Find("FeetColl").GetComponent<CapsuleCollider>();
		TurretBody = Body.Find("TurretColl");
		CanonPivot = TurretBody.Find("CanonPivot");
		CanonBody = CanonPivot.Find("CanonColl");
		BulletSpawn = CanonBody.Find("BulletSpawn");
	}
	protected override void Update()
	{
		base.Update();
	}
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		UpdateTurretRotation();
		ShootHandler();
	}
	protected void UpdateTurretRotation()
	{
		//Hors de portée, la tourelle et le canon reviennent à leur rotation initiale. Sinon la tourelle pivote vers la cible et le canon s'incline vers elle
		if (IsDistant)
		{
			// Speeds are degrees per physics step.
			TurretBody.localRotation = Quaternion.RotateTowards(TurretBody.localRotation, Quaternion.identity, turretRotSpeed);
			CanonPivot.localRotation = Quaternion.RotateTowards(CanonPivot.localRotation, Quaternion.identity, canonRotSpeed);
		}
		else 
		{ 
			// The turret turns in world space toward the target's flat position.
			TurretBody.rotation = Quaternion.RotateTowards(TurretBody.rotation, TurretToTarget, turretRotSpeed);
			CanonPivot.localRotation = Quaternion.RotateTowards(CanonPivot.localRotation, CanonToTargetOnlyX, canonRotSpeed);
		}
	}
	protected void ShootHandler() //Tant que la cible du Tank est à porté de champ de tir,le canon du Tank n'a pas besoin d'ajuster sa rotation, et le Tank n'est pas en cooldown de tir, le Tank tire en direction du joueur
	{
		if (!IsDead && !IsDistant && 
			Time.time > lastShootTime + 1 / shootCadency && 
			Quaternion.Angle(CanonPivot.rotation,CanonToTarget) <= shootRotThreshold)
		{
			Shoot();
		}
	}
	protected void Shoot()
	{
		lastShootTime = Time.time;
		prjc_Base projectile = Instantiate(projectileModel, BulletSpawn.position, BulletSpawn.rotation, Game_Manager.ProjectileHolder).GetComponent<prjc_Base>();
		projectile.R.velocity = BulletVelocity;
		projectile.SetStats(EnemyBeing, projectileDamages, projectileKnockbackForce);
		SendMessage("OnShoot", null, SendMessageOptions.DontRequireReceiver);
	}
	protected override bool TestGround()
	{
		// The capsule is stretched along the body's forward axis by the feet collider's height
		// each way, covering the hull's length.
		Vector3 p0 = FeetColl.transform.position + Body.forward * FeetColl.height;
		Vector3 p1 = FeetColl.transform.position - Body.forward * FeetColl.height;
		return Physics.OverlapCapsule(p0, p1, FeetColl.radius, whatIsGround).Length > 0;
	}
}
