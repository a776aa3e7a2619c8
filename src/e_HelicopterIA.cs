using UnityEngine;
//Cette class gère les déplacement de l'hélicoptère d'ennemi ainsi que son comportement de combat
public class e_HelicopterIA : e_IABase
{
	//On crée des repères vers les bouches d'où le projectile sera envoyé
	public Transform RightBulletSpawn { get; protected set; }
	public Transform LeftBulletSpawn { get; protected set; }
	//BulletSpawn est une zone virtuelle qui demande au HelicopterIA de soit utiliser RightBulletSpawn ou LeftBulletSpawn
	protected Transform BulletSpawn { get { return rightSpawner ? RightBulletSpawn : LeftBulletSpawn; } }
	/// <summary>
	/// Toggled before each shot, so missiles alternate sides starting from the left.
	/// </summary>
	bool rightSpawner = true;
	/// <summary>
	/// Unit vector up or down toward the cruise height, or zero once the helicopter is exactly at
	/// it.
	/// </summary>
	protected Vector3 ToHeight { get { return (Body.position.SetY(curTargetHeight) - Body.position).normalized; } }

	//On paramètre les vitesses et accélérations de l'hélicoptère en horizontal (avant, arrière, droite, gauche) ...
	[SerializeField] protected float horizontalMaxSpeed;
	[SerializeField] protected float horizontalAcceleration;
	//... ainsi qu'en vertical (haut, bas)
	[SerializeField] protected float verticalMaxSpeed;
	[SerializeField] protected float verticalAcceleration;
	//Le joueur se déplacant au sol, l'hélicoptère d'ennemi doit être en hauteur, on set donc une hauteur minimale et maximale pour que l'hélicoptère ennemi cherche à s'y aligner
	[SerializeField] protected float minTargetHeight;
	[SerializeField] protected float maxTargetHeight;

	[Header("Combat parameters")]
	//On paramètre les dégâts, la force d'impulsion sur le joueur, la vitesse, la rotation souhaité, et la cadence de tir du missile
	[SerializeField] protected float missileDamages;
	[SerializeField] protected float missileKnockbackForce;
	[SerializeField] protected float missileMoveSpeed;
	[SerializeField] protected float missileRotationSpeed;
	[SerializeField] protected float shootCadency;
	//On passe le model du projectile en référence
	[SerializeField] protected GameObject missileModel;

	protected float lastShootTime = -Mathf.Infinity;

	protected override void Awake()
	{
		base.Awake();
		LeftBulletSpawn = Body.Find("LeftBulletSpawn");
		RightBulletSpawn = Body.Find("RightBulletSpawn");
		// Each helicopter picks its own cruise height once.
		curTargetHeight = Random.Range(minTargetHeight, maxTargetHeight); //On précise la hauteur cible de l'hélicoptère
	}
	protected override void FixedUpdate()
	{
		// Distance flags are refreshed first, so movement and shooting use this step's values.
		base.FixedUpdate();

		if (Target == null || IsDead)
			return;

		MovementHandler(); //On gère les mouvements à chaque frame fixe.
		ShootHandler();//On gère la logique de tir de l'ennemi à chaque frame fixe.
	}
	protected void MovementHandler()
	{

		//Si l'ennemi n'est pas trop proche on se rapproche de lui (positivement selon ToTargetFlat). A l'inverse s'il est trop proche on s'en éloigne (négativement selon ToTargetFlat)
		if (!IsTooClose)
			R.velocity = Utilities.AddWithLimit(R.velocity, ToTargetFlat * horizontalAcceleration * Time.fixedDeltaTime, horizontalMaxSpeed, Utilities.CalculMode.NoYAxis, Utilities.LimitMode.Smooth, horizontalAcceleration * Time.fixedDeltaTime);
		else
			R.velocity = Utilities.AddWithLimit(R.velocity, -ToTargetFlat * horizontalAcceleration * Time.fixedDeltaTime, horizontalMaxSpeed, Utilities.CalculMode.NoYAxis, Utilities.LimitMode.Smooth, horizontalAcceleration * Time.fixedDeltaTime);


		//Idem pour la vitesse verticale.
		Vector3 vel = new Vector3(0, R.velocity.y, 0);
		vel = Utilities.AddWithLimit(vel, ToHeight * verticalAcceleration * Time.fixedDeltaTime, verticalMaxSpeed, Utilities.CalculMode.ThreeAxis, Utilities.LimitMode.Smooth, verticalAcceleration * Time.fixedDeltaTime);
		R.velocity = R.velocity.SetY(vel.y);
	}
	protected void ShootHandler() //Tant que la cible de l'hélicoptère ennemi est à porté de champ de tir, il tire à une cadence fixe
	{
		// Cadency is shots per second; for example 2 gives at least 0.5 seconds between shots.
		if (!IsDistant && Time.time > lastShootTime + 1 / shootCadency)
		{
			Shoot();
		}
	}
	protected void Shoot()
	{
		lastShootTime = Time.time;
		rightSpawner = !rightSpawner;
		prjc_Missile projectile = Instantiate(missileModel, BulletSpawn.position, BulletSpawn.rotation, Game_Manager.ProjectileHolder).GetComponent<prjc_Missile>();
		projectile.SetStats(EnemyBeing, missileDamages, missileKnockbackForce, Target, missileMoveSpeed, missileRotationSpeed);
	}
}
