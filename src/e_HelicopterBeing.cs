using System.Collections;
using UnityEngine;

//Cette classe gère la mort des ennemis hélicoptères en appliquant une impulsion sur le rigidbody de l'ennemi à la mort du dit ennemi
public class e_HelicopterBeing : e_VehicleBeing
{

	HitSource source;

	[SerializeField] float deathVelocity = 5;
	[SerializeField] float deathAngularVel = 5;
	[SerializeField] float maxTimeForExplode = 4;

	/// <summary>
	/// Replaces the default death: the helicopter falls with a random push and spin, and the final
	/// death is postponed until a static collider is hit or maxTimeForExplode runs out.
	/// </summary>
	protected override void Death(HitSource source)
	{
		//On applique une force au rigidbody à la base de l'ennemi
		LinkedBase.R.constraints = RigidbodyConstraints.None;
		LinkedBase.R.useGravity = true;
		// Random horizontal drift up to deathVelocity plus 3 upward.
		LinkedBase.R.velocity = Random.insideUnitCircle.ToXZ() * deathVelocity + Vector3.up * 3;
		//Idem pour le rotation, ce qui donne une chute de l'hélicoptère peu stable et imprévisible
		LinkedBase.R.angularVelocity = Random.insideUnitSphere.normalized * deathAngularVel;
		LinkedBase.BodyColl.material.staticFriction = 1;
		LinkedBase.BodyColl.material.dynamicFriction = 1;
		transform.SetLayerOfAllChildrens(LayerMask.NameToLayer("DeadThings"));
		// Stored for the delayed death, which cannot take parameters from here.
		this.source = source;
		StartCoroutine(WaitForExplode());
		// Loot and the enemy count wait for the final death, which runs the generic enemy death.

	}
	protected IEnumerator WaitForExplode()
	{
		yield return new WaitForSeconds(maxTimeForExplode);
		// Covers a fall that never touches static geometry.
		if (!hasExploded)
			base.Death(source);
	}
	protected void OnCollisionEnter(Collision collision)
	{
		//Si le corps est dans la phase de chute, la collision avec le sol déclenche l'explosion de l'hélicoptère ennemi
		if (IsDead && !hasExploded && collision.gameObject.isStatic)
			base.Death(source);
	}
}
