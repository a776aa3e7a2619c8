using UnityEngine;

//Relie un joueur à son contrôleur (0 = clavier et souris, n = manette n) et lit ses entrées à travers Input_NG
public class PlayerController : MonoBehaviour
{
	[SerializeField] private int controllerId;

	public Vector3 MoveInput { get { return Input_NG.GetLeftStickVector(controllerId).ToXZ(); } }
	public Vector2 ViewInput { get { return Input_NG.GetRightStickVector(controllerId); } }
	public bool Shoot { get { return Input_NG.Shoot(controllerId); } }
	public bool Jump { get { return Input_NG.Jump(controllerId); } }
	public bool JumpHeld { get { return Input_NG.JumpHeld(controllerId); } }
	public bool Dash { get { return Input_NG.Dash(controllerId); } }
	public bool CastRightAbility { get { return Input_NG.CastRightAbility(controllerId); } }
	public bool CastLeftAbility { get { return Input_NG.CastLeftAbility(controllerId); } }
	public bool CastUltimate { get { return Input_NG.CastUltimate(controllerId); } }
	public bool RightAbilityHeld { get { return Input_NG.RightAbilityHeld(controllerId); } }
	public bool LeftAbilityHeld { get { return Input_NG.LeftAbilityHeld(controllerId); } }
	public bool UltimateAbilityHeld { get { return Input_NG.UltimateAbilityHeld(controllerId); } }

	/// <summary>
	/// The player's crosshair sits under the player.
	/// </summary>
	private UI_Visor Visor { get { return GetComponentInChildren<UI_Visor>(); } }

	protected void Update()
	{
		if (Input_NG.Pause(controllerId))
			UI_PauseMenu.ActivatePauseMenu(true);
	}

	private void OnKill(HitSource source)
	{
		Visor.PlayKillMarker();
	}

	private void OnProjectileHitSuccessful(HitSource source)
	{
		Visor.PlayHitMarker();
	}

	private void OnAbilityHitSuccessful(HitSource source)
	{
		Visor.PlayHitMarker();
	}
}
