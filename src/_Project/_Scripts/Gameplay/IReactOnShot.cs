using UnityEngine;

public interface IReactOnShot
{
    void OnShot();
}
