using UnityEngine;
//Cette class gère le comportement de base de tous les ennemis de la scène
public class e_IABase : e_Base
{
	protected float DistanceFromTarget { get { return Vector3.Distance(Body.position, Target.FeetPos.SetY(Body.position.y)); } }
	/// <summary>
	/// Hysteresis: once in range, the enemy stays in range up to inRangeFactor times its range; for
	/// example range 10 enters below 10 and leaves at 12.
	/// </summary>
	protected bool TestDistance { get { return !IsDistant ? DistanceFromTarget < curTargetRange * inRangeFactor : DistanceFromTarget < curTargetRange; } } //Si l'ennemi n'est pas distant, sa portée est élargie par un facteur multiplicatif
	protected bool TestTooClose { get { return DistanceFromTarget < curTargetRange * tooCloseFactor; } } //Si l'ennemi est proche de sa cible

	[SerializeField] protected float minTargetRange;
	[SerializeField] protected float maxTargetRange;
	[SerializeField] protected float inRangeFactor = 1.2f;
	[SerializeField] protected float tooCloseFactor = 0.9f;

	protected float curTargetHeight;
	protected float curTargetRange;
	/// <summary>
	/// Starts distant so nothing fires before the first distance check.
	/// </summary>
	protected bool IsDistant = true;
    protected bool IsTooClose;

    protected override void Awake()
	{
		base.Awake();
		// A random range per enemy spreads enemies out around the player.
		curTargetRange = Random.Range(minTargetRange, maxTargetRange);
	}
	protected virtual void FixedUpdate()
	{
		// Without a target nothing is in range, so nothing aims or fires.
		if (Target == null)
		{
			IsDistant = true;
			return;
		}
		IsDistant = !TestDistance;
		IsTooClose = TestTooClose;
	}
}
