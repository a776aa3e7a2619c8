using System.Linq;
using UnityEngine;

//Gère les références communes de la scène : conteneurs d'objets, joueurs, pause et masques de calques
public class Game_Manager : MonoBehaviour
{
	public enum LayerMaskType { EnemyBodyAndProjectiles }

	public static Transform FxHolder { get; private set; }
	public static Transform ProjectileHolder { get; private set; }
	public static Transform LootHolder { get; private set; }

	/// <summary>
	/// A random living player, or null when every player is dead.
	/// </summary>
	public static p_Being RandomAlivePlayer
	{
		get
		{
			p_Being[] alive = FindObjectsOfType<p_Being>().Where(b => !b.IsDead).ToArray();
			return alive.Length == 0 ? null : alive[Random.Range(0, alive.Length)];
		}
	}
	public static int PlayerNumber { get { return FindObjectsOfType<p_Being>().Length; } }

	static Game_Manager Instance;

	[SerializeField] private LayerMask enemyBodyAndProjectiles;

	protected void Awake()
	{
		Instance = this;
		FxHolder = CreateHolder("FxHolder");
		ProjectileHolder = CreateHolder("ProjectileHolder");
		LootHolder = CreateHolder("LootHolder");
	}

	private Transform CreateHolder(string holderName)
	{
		Transform holder = new GameObject(holderName).transform;
		holder.SetParent(transform);
		return holder;
	}

	public static void SetPause(bool pause)
	{
		Time.timeScale = pause ? 0 : 1;
	}

	public static LayerMask GetLayerMask(LayerMaskType type)
	{
		switch (type)
		{
			case LayerMaskType.EnemyBodyAndProjectiles:
				return Instance.enemyBodyAndProjectiles;
		}
		return 0;
	}
}
