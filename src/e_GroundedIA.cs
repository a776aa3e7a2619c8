/*
 * Moves ground enemies with a NavMeshAgent and refreshes the path on a timer. If no complete path
 * exists, it steers straight at the target or stops. OnKnockback, sent by e_Being.TakeHit, hands
 * the body to a temporary Rigidbody until it lands, and then gives control back to the agent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

//Cette class gère les mouvements des ennemis terrestres qui utilisent le NavMesh
public class e_GroundedIA : e_IABase
{
	public NavMeshAgent NavMesh { get; protected set; }

	[SerializeField] protected LayerMask whatIsGround;

	protected NavMeshPath path;

	/// <summary>
	/// Path updates per second: 0.5 gives one path update every 2 seconds.
	/// </summary>
	float navmeshUpdateCadency = 0.5f;
	/// <summary>
	/// Negative infinity makes the first live Update compute a path at once.
	/// </summary>
	float lastUpdateTime = -Mathf.Infinity;

	protected override void Awake()
	{
		base.Awake();

		NavMesh = transform.Find("Body").GetComponent<NavMeshAgent>();
		// This needs base.Awake first, because curTargetRange is picked in e_IABase.Awake.
		NavMesh.stoppingDistance = curTargetRange;
	}
	protected override void Update()
	{
		base.Update();

		if (EnemyBeing.IsDead)
		{
			// The agent is sent to its own position so it halts instead of following the target.
			if (NavMesh.enabled)
				NavMesh.SetDestination(Body.position);
			return;
		}

		//Les calculs liés au NavMesh sont exécutés à une certaine cadence, ils sont effectués dans Update
		if (NavMesh.enabled && lastUpdateTime + (1 / navmeshUpdateCadency) < Time.time)
		{
			lastUpdateTime = Time.time;
			path = new NavMeshPath();
			try
			{
				// The target's feet are moved to this body's height so the path is probed at the
				// agent's own level.
				NavMesh.CalculatePath(Target.FeetPos.SetY(Body.position.y), path);
				if (path.status == NavMeshPathStatus.PathComplete)
				{
					NavMesh.SetDestination(Target.FeetPos.SetY(Body.position.y));
				}
				else
				{
					if (IsDistant)
						IsDistantHandler();
					else
						TooCloseHandler();
				}
			}
			catch { }
		}
	}
	protected virtual void IsDistantHandler()
	{
		// The agent's velocity is driven by hand, and turning is held to angularSpeed degrees per
		// second.
		NavMesh.velocity = NavMesh.speed * ToTargetFlat;
		Body.rotation = Quaternion.RotateTowards(Body.rotation, Quaternion.LookRotation(ToTargetFlat), NavMesh.angularSpeed * Time.deltaTime);
	}
	protected virtual void TooCloseHandler()
	{
		NavMesh.velocity = Vector3.zero;
	}

	public void OnKnockback()
	{
		// Restarting by name leaves one landing wait per hit. Only coroutines started by name can
		// be stopped by name.
		StopCoroutine("WaitForGround");
		StartCoroutine("WaitForGround");
	}
	protected virtual IEnumerator WaitForGround()
	{
		if (R == null)
		{
			R = Body.gameObject.AddComponent<Rigidbody>();
			R.constraints = RigidbodyConstraints.FreezeRotation;
			R.mass = 80;
			R.velocity = NavMesh.velocity;
			NavMesh.enabled = false;
		}
		// The short wait lets the knockback lift the body before the first ground test.
		yield return new WaitForSeconds(0.1f);
		while (R != null && (R.velocity.y > 0 || !TestGround()))
		{
			yield return new WaitForEndOfFrame();
		}
		if (!IsDead)
		{
			Destroy(R);
			NavMesh.enabled = true;
		}
	}
	protected virtual bool TestGround()
	{
		return false;
	}
}
