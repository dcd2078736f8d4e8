/*
 * Base for pickups: a MainCharacter entering the trigger calls OnCollected, and Type tells which
 * kind of collectible the item is.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class BaseCollectibleItem : MonoBehaviour
{
    public abstract CollectibleType Type
    {
        get;
    }

    /// <summary>
    /// Called on every entry, so a subclass that should count once must disable itself.
    /// </summary>
    protected abstract void OnCollected(MainCharacter player);

    private void OnTriggerEnter(Collider other)
    {
        MainCharacter player = other.GetComponent<MainCharacter>();
        if (player != null)
        {
            OnCollected(player);
        }
    }
}
