/*
 * Base for objects restored on respawn: Start finds the LevelManager and subscribes to
 * PlayerRespawned, whose callback runs the subclass's ResetAfterRespawn.
 */
using UnityEngine;

public abstract class BaseReseteable : MonoBehaviour, IReseteable
{
    private LevelManager levelMgr;

    public abstract void ResetAfterRespawn();

    private void Start()
    {
        RegisterRespawnEvent();
    }

    /// <summary>
    /// A subclass with its own Start, such as DestructiblePlatform, must call this itself.
    /// </summary>
    protected virtual void RegisterRespawnEvent()
    {
        levelMgr = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        levelMgr.PlayerRespawned += new LevelMgrDelegate(OnRespawn);
    }

    public virtual void OnRespawn(LevelManager levelMgr)
    {
        ResetAfterRespawn();
    }
}
