using UnityEngine;

public interface IUsable
{
    void OnExecuteAction(MainCharacter player);
}
