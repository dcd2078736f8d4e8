using UnityEngine;

public interface IReactOnTouch
{
    void OnTouched(MainCharacter player);
}
