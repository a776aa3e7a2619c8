using UnityEngine;

//Classe de base des interfaces d'un joueur : celles ci sont placées sous le joueur qu'elles affichent
public class UI_Base : MonoBehaviour
{
	public p_Base LinkedPlayer { get; protected set; }

	protected virtual void Awake()
	{
		LinkedPlayer = GetComponentInParent<p_Base>();
	}
}
