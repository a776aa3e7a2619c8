using UnityEngine;

//Projectile de base : il est lancé par son Rigidbody et touche le premier être vivant du camp adverse qu'il rencontre
public class prjc_Base : MonoBehaviour
{
	public Rigidbody R { get; protected set; }

	protected LivingBeing owner;
	protected float damages;
	protected float knockbackForce;
	/// <summary>
	/// Set once from the owner: a player's projectile hits enemies, an enemy's projectile hits players.
	/// </summary>
	protected bool shotByPlayer;
	protected bool isDead;

	protected virtual void Awake()
	{
		R = GetComponent<Rigidbody>();
	}

	public void SetStats(LivingBeing owner, float damages, float knockbackForce)
	{
		this.owner = owner;
		this.damages = damages;
		this.knockbackForce = knockbackForce;
		shotByPlayer = owner is p_Being;
	}

	protected void OnTriggerEnter(Collider other)
	{
		// Other triggers (pickups, sensors) are flown through.
		if (isDead || other.isTrigger)
			return;

		LivingBeing being = other.GetComponentInParent<LivingBeing>();
		if (being != null)
		{
			// The owner's side and the dead are passed through.
			if (being.IsDead || (being is p_Being) == shotByPlayer)
				return;

			// Knockback pushes along the flight.
			HitSource source = new HitSource(HitSource.HitSourceType.Projectile, this);
			if (shotByPlayer)
				((e_Being)being).TakeHit(owner, source, damages, R.velocity.normalized, knockbackForce);
			else
				((p_Being)being).TakeHit(owner, source, damages, R.velocity.normalized, knockbackForce);
		}

		Death();
	}

	public void Death()
	{
		isDead = true;
		Destroy(gameObject);
	}
}
