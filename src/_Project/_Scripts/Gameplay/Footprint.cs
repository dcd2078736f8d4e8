/*
 * Collectible footprint: entering adds one to the player's footprint count, plays the collect
 * sound if set, and deactivates the object so it cannot be picked up again.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Footprint : BaseCollectibleItem
{
    public override CollectibleType Type
    {
        get { return CollectibleType.Footprint; }
    }
	
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    
    protected override void OnCollected(MainCharacter player)
    {
        ++player.NumFootprints;
		
		if (player.collectFootprintClip != null)
		{
			player.PlaySound(player.collectFootprintClip);	
		}
        
        gameObject.active = false;
    }
}
