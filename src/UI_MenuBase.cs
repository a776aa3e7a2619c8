using UnityEngine;

//Classe de base des menus : les boutons de la scène appellent UseButton avec leur message
public abstract class UI_MenuBase : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	public abstract void UseButton(string msg);
}
