/*
 * Abstract component base implementing IReactOnShot, leaving OnShot to subclasses.
 */
using UnityEngine;

public abstract class BaseReactOnShot : MonoBehaviour, IReactOnShot
{
    public abstract void OnShot();
}
