using UnityEngine;

//Fait apparaître les ennemis, chacun son tour, sur les points enfants de cet objet tant que leur nombre est sous le maximum
public class EnemySpawnManager : MonoBehaviour
{
	/// <summary>
	/// Lowered by e_Being on death and reset by p_Being before a reload.
	/// </summary>
	public static int curEnemyCount;

	[SerializeField] private int maxEnemyCount = 3;
	/// <summary>
	/// Spawns per second.
	/// </summary>
	[SerializeField] private float spawnCadency = 0.5f;
	[SerializeField] private GameObject[] enemyModels;

	private int nextModel;
	private int nextPoint;
	private float lastSpawnTime = -Mathf.Infinity;

	protected void Update()
	{
		if (curEnemyCount < maxEnemyCount && Time.time > lastSpawnTime + 1 / spawnCadency)
		{
			lastSpawnTime = Time.time;
			Transform point = transform.GetChild(nextPoint);
			Instantiate(enemyModels[nextModel], point.position, point.rotation);
			nextModel = (nextModel + 1) % enemyModels.Length;
			nextPoint = (nextPoint + 1) % transform.childCount;
			curEnemyCount++;
		}
	}
}
