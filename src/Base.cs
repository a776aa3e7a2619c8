using UnityEngine;

//Classe de base pour tous les êtres des la Scène. Celle ci initialise des références commune à tous les êtres
public class Base : MonoBehaviour
{
	public LivingBeing Being { get; protected set; } //Réfère à la classe Being qui sert à préciser l'état d'activité de l'être, et à appliquer des dégâts et des soins
	public Transform Body { get; protected set; } //Réfère au Transform du corps de l'être, celui ci est dénué de champ de rotation et permet de simplifier certains calculs
	public Rigidbody R { get; protected set; } //Réfère au Rigidbody de l'être
	public Transform Visual { get; protected set; } //Réfère au Transform du Visuel de l'être qui est le seul à pouvoir effectuer des mouvements de rotation
	public Transform VisualBody { get; protected set; } //Réfère au Transform de la partie animée du visuel de l'être
	public bool IsDead { get { return Being.IsDead; } }

	protected virtual void Awake()
	{
		// Every being prefab must have "Body" with a Rigidbody, and "Visual" containing
		// "VisualBody"; a missing child throws here.
		Body = transform.Find("Body");
		// R may be replaced or destroyed later by subclasses, so readers check it for null.
		R = Body.GetComponent<Rigidbody>();

		Visual = transform.Find("Visual");
		VisualBody = Visual.Find("VisualBody");

		Being = GetComponent<LivingBeing>();
	}
}
