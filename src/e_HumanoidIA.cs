using UnityEngine;
using UnityEngine.AI;

//Cette class gère y le système de tir d'un ennemi soldat armé d'un fusil à pompe
public class e_HumanoidIA : e_GroundedIA
{
	public SphereCollider FeetColl { get; protected set; }
	public CapsuleCollider BodyColl { get; protected set; }
	public Transform BulletSpawn { get; protected set; }//On crée une référence vers l'endroit d'où le tir du FusilPompe est envoyé
	/// <summary>
	/// Aims straight at the target body with no lead or gravity compensation.
	/// </summary>
	protected Vector3 BulletVelocity { get { return (Target.BodyPos - BulletSpawn.position).normalized * projectileSpeed; } }

	[Header("Combat Parameters")]
	//On paramètre les dégâts, la force d'impulsion sur le joueur, la vitesse, et la cadence de tir du projectile
	[SerializeField] protected float projectileDamages;
	[SerializeField] protected float projectileKnockbackForce;
	[SerializeField] protected float projectileSpeed = 200;
	[SerializeField] protected float shootCadency;
	//On passe le model du projectile en référence
	[SerializeField] protected GameObject projectileModel;

	protected float lastShootTime = -Mathf.Infinity;

	protected override void Awake()
	{
		base.Awake();
		// The prefab's BodyColl must be a CapsuleCollider or this cast throws.
		BodyColl = (CapsuleCollider)base.BodyColl;
		FeetColl = Body.Find("FeetColl").GetComponent<SphereCollider>();
		BulletSpawn = Body.Find("BulletSpawn");
	}

	protected override void FixedUpdate()
	{
		// Distance flags come from the base FixedUpdate and must be refreshed before shooting.
		base.FixedUpdate();
		ShootHandler();
	}
	protected void ShootHandler()
	{
		//Tant que la cible de l'ennemi soldat est à porté de champ de tir, il tire à une cadence fixe
		if (!IsDead && !IsDistant && Time.time > lastShootTime + 1 / shootCadency)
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
		// Ground is any collider in whatIsGround overlapping the feet sphere.
		return Physics.OverlapSphere(FeetColl.transform.position, FeetColl.radius, whatIsGround).Length > 0;
	}
}
