using UnityEngine;

public enum CollectibleType
{
    Footprint,
}
