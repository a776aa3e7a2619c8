using UnityEngine;

//Missile à tête chercheuse : il tourne vers le corps de sa cible à chaque frame fixe et avance à vitesse constante
public class prjc_Missile : prjc_Base
{
	protected LivingBeing target;
	protected float moveSpeed;
	protected float rotationSpeed;

	public void SetStats(LivingBeing owner, float damages, float knockbackForce, LivingBeing target, float moveSpeed, float rotationSpeed)
	{
		SetStats(owner, damages, knockbackForce);
		this.target = target;
		this.moveSpeed = moveSpeed;
		this.rotationSpeed = rotationSpeed;
	}

	protected void FixedUpdate()
	{
		// rotationSpeed is degrees per physics step, as the other rotation speeds of the enemies.
		if (target != null)
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target.BodyPos - transform.position), rotationSpeed);

		R.velocity = transform.forward * moveSpeed;
	}
}
