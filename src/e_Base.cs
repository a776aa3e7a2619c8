using UnityEngine;

//Classe de base pour tous les ennemis de la Scène. Celle ci initialise des références commune à tous les ennemis
public class e_Base : Base
{
	public Collider BodyColl { get; protected set; } //Réfère au collider du corps de l'ennemi, c'est le seul qui doit déclencher les collisions à proprement parler
	public e_Being EnemyBeing { get; protected set; } //Raccourci vers le script 'e_being' des ennemis, très souvent utilisé
	/// <summary>
	/// Target can be null when no player is alive, and the To* and *Pos properties below throw in
	/// that case.
	/// </summary>
	public LivingBeing Target { get; protected set; } //référence à la cible de l'ennemi courant, celle ci est assignée par le script 'Game_Manager'
	public Vector3 TargetBodyPos { get { return Target.BodyPos; } }
	public Vector3 ToTargetBody { get { return (TargetBodyPos - Body.position).normalized; } }
	public Vector3 TargetFeetPos { get { return Target.FeetPos; } }
	public Vector3 ToTargetFeet { get { return (TargetFeetPos - Body.position).normalized; } }
	/// <summary>
	/// Flattened before normalising, so the direction stays horizontal whatever the height
	/// difference.
	/// </summary>
	public Vector3 ToTargetFlat { get { return (TargetFeetPos - Body.position).SetY(0).normalized; } }

	float lastChangeTargetTime = -Mathf.Infinity;

	protected override void Awake()
	{
		base.Awake();

		BodyColl = Body.Find("BodyColl").GetComponent<Collider>();
		EnemyBeing = (e_Being)Being;
		// Relies on Game_Manager being ready before any enemy Awake.
		Target = Game_Manager.RandomAlivePlayer; //La cible est initialement un joueur aléatoire
	}
	protected virtual void Update()
	{
		// Retargeting is tried at most once per second while the current target is dead; if no one
		// is alive the dead target is kept.
		if (Target != null && Target.IsDead && Time.time > lastChangeTargetTime + 1)
		{
			LivingBeing availableTarget = Game_Manager.RandomAlivePlayer;
			// The timestamp is set even when no target is found, so the next try waits another
			// second.
			lastChangeTargetTime = Time.time;
			if (availableTarget != null)
				Target = availableTarget;
		}
	}
}
