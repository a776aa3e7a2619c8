/*
 * Relays physics contact events from this object up the transform hierarchy to an ancestor. Each
 * of the eight 3D and 2D trigger and collision callbacks climbs parentNumber levels from this
 * transform. It then sends a message with the same callback name and argument to that ancestor, so
 * scripts there react as if the contact were their own. Ancestors with no matching method are
 * skipped silently.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class TriggerTransmitter : MonoBehaviour
{
    /// <summary>
    /// Levels to climb: 1 targets the direct parent and 2 the grandparent. Values below 1 also
    /// target the direct parent, because the loop then never runs.
    /// </summary>
    [SerializeField] private int parentNumber = 1;

    private void OnTriggerEnter(Collider coll)
    {
        Transform receiver = transform.parent;
        // Example: parentNumber 3 runs the loop twice, moving from the parent to the
        // great-grandparent; every ancestor on the way must exist.
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnTriggerEnter", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerExit(Collider coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnTriggerExit", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionEnter(Collision coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnCollisionEnter", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionExit(Collision coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnCollisionExit", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnTriggerEnter2D", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnTriggerExit2D", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnCollisionEnter2D", coll, SendMessageOptions.DontRequireReceiver);
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        Transform receiver = transform.parent;
        for (int i = 1; i < parentNumber; i++) receiver = receiver.parent;

        receiver.SendMessage("OnCollisionExit2D", coll, SendMessageOptions.DontRequireReceiver);
    }
}
