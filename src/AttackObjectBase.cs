using UnityEngine;

//Classe de base des objets d'attaque des capacités (laser, explosion) : elle porte les statistiques données par la capacité
public class AttackObjectBase : MonoBehaviour
{
	[SerializeField] protected LayerMask whatIsCollider;

	protected p_Being owner;
	protected aa_Base Ability;
	protected float damages;
	protected float knockbackForce;
	protected Renderer[] baseRenderers;

	protected virtual void Awake()
	{
		baseRenderers = GetComponentsInChildren<Renderer>();
	}

	public void SetStats(p_Being owner, aa_Base ability, float damages, float knockbackForce)
	{
		this.owner = owner;
		Ability = ability;
		this.damages = damages;
		this.knockbackForce = knockbackForce;
	}

	public virtual void SetAlpha(float a)
	{
		foreach (Renderer r in baseRenderers)
			r.material.color = r.material.color.SetA(a);
	}
}
