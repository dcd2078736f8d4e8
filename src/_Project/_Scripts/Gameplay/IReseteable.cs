using UnityEngine;

public interface IReseteable
{
    void ResetAfterRespawn();
}
