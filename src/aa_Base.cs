/*
 * Base for abilities: it holds the tension cost, the tension gain factor and the model prefab, and
 * Awake finds the owning p_Base on the same GameObject. Subclasses override CastAbility and
 * AbilityCoroutine and finish through OnAbilityCompleted. By default that notifies the owner with
 * SendMessage and destroys the spawned instance.
 */
using System.Collections;
using UnityEngine;

public class aa_Base : MonoBehaviour
{
    [SerializeField] protected GameObject abilityModel;
    [SerializeField] private float a_TensionBaseCost;
    public float TensionCost { get { return a_TensionBaseCost; } }
    /// <summary>
    /// HitSource.AbilityFactor reads this for hits caused by this ability.
    /// </summary>
    [SerializeField] private float a_TensionGainedFactor = 0.1f;
    public float TensionGainedFactor { get { return a_TensionGainedFactor; } }

    public p_Base Owner { get; protected set; }

    [SerializeField, Space] private bool lookAtAbility = false;
    public bool LookAtAbility { get { return lookAtAbility; } }
    [SerializeField] private bool driveEmissive = false;
    public bool DriveEmissive { get { return driveEmissive; } }

    public Vector3 LookPoint { get; protected set; }

    protected GameObject abilityInstance;
    public Color Emissive { get; protected set; }

    protected virtual void Awake()
    {
        Owner = GetComponent<p_Base>();
    }

    /// <summary>
    /// Asks the owner's CM on every read, so the value follows the live input state.
    /// </summary>
    public bool IsAbilityPressed { get { return Owner.CM.IsAbilityPressed(this); } }

    public virtual void CastAbility() { }
    protected virtual IEnumerator AbilityCoroutine() { yield return new WaitForSeconds(1); }
    protected virtual void OnAbilityCompleted() { Owner.SendMessage("OnAbilityCastComplete"); Destroy(abilityInstance); }
}
