/*
 * A pickup that bobs and spins in place until a p_Being enters its trigger, then flies to that
 * being and is consumed. OnTriggerEnter calls Magnet, which turns off the pickup's own collider,
 * physics and Feet child and records the target. FixedUpdate then pulls it toward the target, and
 * Use sends OnCollectablePicked with this pickup, spawns the effect and destroys it. Unpicked
 * pickups destroy themselves after 60 seconds.
 */
using UnityEngine;

public class CollectableBase : MonoBehaviour
{
	public enum CollectableEffect
	{
		Life
	}

	public Transform Visual { get; protected set; }

	public CollectableEffect EffectType { get { return effectType; } }
	public float Value { get { return value; } }

	public float VerticalProgress { get; protected set; }
	public p_Being Target { get; protected set; }

	[SerializeField] protected float verticalSpeed = 1;
	[SerializeField] protected float visualVerticalDistance = 0.25f;
	[SerializeField] protected float rotationSpeed = 1;
	[SerializeField] protected GameObject useFxModel;
	[SerializeField] protected CollectableEffect effectType;
	[SerializeField] protected float value;

	protected bool GoingUp;
	protected Vector3 visualStartPos;
	protected Vector3 visualTargetPos;

	const float COLLECTABLE_FLY_LERP_SPEED = 0.475f;
	const float COLLECTABLE_PICK_DISTANCE = 0.35f;
	const float COLLECTABLE_MAX_FLY_TIME = 0.5f;
	private float targetSetTime;

	protected void Awake()
	{
		Visual = transform.Find("Visual");
		visualStartPos = Visual.localPosition;
		// The lowest bob point sits visualVerticalDistance below the start pose. VerticalProgress
		// 1 is the top and 0 the bottom.
		visualTargetPos = Visual.localPosition - Vector3.up * visualVerticalDistance;
		// It starts at the top with GoingUp false, so the first bob goes down.
		VerticalProgress = 1;

		Destroy(gameObject, 60);
	}

	protected void FixedUpdate()
	{
		if (Target != null)
		{
			// Each fixed step covers 47.5% of the remaining gap: 2 units away leaves 1.05.
			transform.position = Vector3.Lerp(transform.position, Target.BodyPos, COLLECTABLE_FLY_LERP_SPEED);
			// The 0.5 second cap ends the flight even if the target keeps out of pick distance.
			if (Vector3.Distance(transform.position, Target.BodyPos) <= COLLECTABLE_PICK_DISTANCE || Time.time > targetSetTime + COLLECTABLE_MAX_FLY_TIME)
				Use();
		}
		else
		{
			VerticalProgress = Utilities.AddWithLimit(VerticalProgress, (GoingUp ? verticalSpeed : -verticalSpeed) * Time.fixedDeltaTime, 0, 1);
			if (VerticalProgress >= 1 || VerticalProgress <= 0)
				GoingUp = !GoingUp;

			Visual.localPosition = Vector3.Lerp(visualTargetPos, visualStartPos, VerticalProgress);
			// rotationSpeed is added in degrees per fixed step, not per second.
			Visual.localEulerAngles = Visual.localEulerAngles.SetY(Visual.localEulerAngles.y + rotationSpeed);
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		p_Being endTarget;
		if (endTarget = other.GetComponentInParent<p_Being>())
			Magnet(endTarget);
	}
	public void Magnet(p_Being target)
	{
		GetComponent<SphereCollider>().enabled = false;
		GetComponent<Rigidbody>().isKinematic = true;
		transform.Find("Feet").gameObject.SetActive(false);
		Target = target;
		targetSetTime = Time.time;
	}

	public void Use()
	{
		// Target must already be set by Magnet, so Use is only valid after a magnet.
		Target.SendMessage("OnCollectablePicked", this);
		Destroy(Instantiate(useFxModel, Visual.position, Visual.rotation, Game_Manager.FxHolder), 5);
		Destroy(gameObject);
	}
}
