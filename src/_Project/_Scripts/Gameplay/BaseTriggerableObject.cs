/*
 * Abstract component base for ITriggerableObject; Button calls OnTriggered on its receivers of
 * this type.
 */
using UnityEngine;

public abstract class BaseTriggerableObject : MonoBehaviour, ITriggerableObject
{
    public abstract void OnTriggered();
}
