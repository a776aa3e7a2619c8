/*
 * Enemy side of LivingBeing. Hits apply knockback, and death hands off to the base death only
 * after a two-second fade. A hit first sends OnKnockback on the same object and then adds
 * velocity, if a Rigidbody exists. Death releases the Rigidbody, moves the hierarchy to the
 * DeadThings layer, lowers the live enemy count, rolls the loot table and starts the fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class e_Being : LivingBeing
{
	public enum MovementType
	{
		Grounded,
		InAir,
		Both
	}
	[System.Serializable]
	public class LootTable
	{
		[SerializeField] LootParameters[] loots;
		public GameObject[] GetRandomLoots()
		{
			List<GameObject> possibleLoots = new List<GameObject>();
			for (int i = 0; i < loots.Length; i++)
			{
				// Each entry is rolled on its own as a percentage, so a chance of 25 drops in
				// about one death in four. Several loots or none can drop.
				if (Random.Range(0f, 100f) < loots[i].chance)
					possibleLoots.Add(loots[i].loot);
			}
			return possibleLoots.ToArray();
		}
	}
	[System.Serializable]
	public class LootParameters
	{
		public GameObject loot;
		public float chance;
	}

	public e_Base LinkedBase { get; protected set; }
	public MovementType Movement_Type { get { return movementType; } }
	public float TensionOnKilled { get { return tensionOnKilled; } }
	public float ScoreOnKilled { get { return scoreOnKilled; } }

	[SerializeField] LootTable loot;
	[SerializeField] MovementType movementType;
	[SerializeField] float tensionOnKilled;
	[SerializeField] float scoreOnKilled;

	[SerializeField] float knockbackFactor = 1;

	protected override void Awake()
	{
		base.Awake();

		// The explicit cast throws if the linked base is not an e_Base.
		LinkedBase = (e_Base)base.LinkedBase;
	}

	public void TakeHit(LivingBeing attacker, HitSource source, float damages, Vector3 knockbackDir, float knockbackForce)
	{
		// The message goes first, since a receiver such as e_GroundedIA.WaitForGround adds its
		// Rigidbody before its first yield. The knockback below can then apply to that new body.
		SendMessage("OnKnockback", null, SendMessageOptions.DontRequireReceiver);
		if (LinkedBase.R != null)
			LinkedBase.R.velocity += knockbackDir * knockbackForce * knockbackFactor;
		base.TakeHit(attacker, source, damages);
	}
	protected override void Death(HitSource source)
	{
		if (LinkedBase.R != null)
		{
			LinkedBase.R.constraints = RigidbodyConstraints.None;
			LinkedBase.R.useGravity = true;
		}
		LinkedBase.BodyColl.material.staticFriction = 1;
		LinkedBase.BodyColl.material.dynamicFriction = 1;
		transform.SetLayerOfAllChildrens(LayerMask.NameToLayer("DeadThings"));
		StartCoroutine(FadeAndDeathCoroutine(source));
		// The count drops when dying starts, not when the fade ends.
		EnemySpawnManager.curEnemyCount--;
		DropLoots();
	}

	protected virtual void DropLoots()
	{
		foreach (GameObject loot in loot.GetRandomLoots())
		{
			GameObject drop = Instantiate(loot, FeetPos, Quaternion.identity, Game_Manager.LootHolder);
			Rigidbody dropR;
			if (dropR = drop.GetComponent<Rigidbody>())
			{
				// The y component spans about -3 to 13. A negative y is mirrored, so -2 becomes 2
				// and drops never start moving down.
				dropR.velocity = Random.insideUnitSphere * 8 + Vector3.up * 5;
				if (dropR.velocity.y < 0)
					dropR.velocity = dropR.velocity.SetY(-dropR.velocity.y);
			}
		}
	}

	protected virtual IEnumerator FadeAndDeathCoroutine(HitSource source)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		List<Material> matArray = new List<Material>();
		foreach (Renderer item in renderers)
		{
			matArray.Clear();
			for (int i = 0; i < item.materials.Length; i++)
			{
				Material loadedMat = Resources.Load<Material>("Transparent");
				loadedMat.color = item.materials[i].color;
				loadedMat.SetFloat("_Metallic", item.materials[i].GetFloat("_Metallic"));
				loadedMat.SetFloat("_Glossiness", item.materials[i].GetFloat("_Glossiness"));
				// Each slot gets its own copy, so fading one renderer does not fade the others
				// through a shared material.
				matArray.Add(new Material(loadedMat));
			}
			item.materials = matArray.ToArray();
		}


		float count = 0;
		float maxTime = 2;
		while (count < maxTime)
		{
			foreach (Renderer item in renderers)
			{
				for (int i = 0; i < item.materials.Length; i++)
				{
					// Alpha runs from 1 to 0 over maxTime: at count 0.5 it is (2 - 0.5) / 2 =
					// 0.75.
					item.materials[i].color = item.materials[i].color.SetA((maxTime - count) / maxTime);
				}
			}
			yield return new WaitForEndOfFrame();
			count += Time.deltaTime;
		}
		foreach (Renderer item in renderers)
		{
			for (int i = 0; i < item.materials.Length; i++)
			{
				// The loop ends before alpha reaches exactly zero, so it is forced to zero here.
				item.materials[i].color = item.materials[i].color.SetA(0);
			}
		}

		// The base death runs only after the fade completes.
		base.Death(source);

	}
}
