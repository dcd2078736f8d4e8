using UnityEngine;

public interface ITriggerableObject
{
    void OnTriggered();
}
