/*
 * Checkpoint that shows its state through animations. Start loops the non-active clip. The first
 * touch plays a one-shot activation clip with a sound, and the active loop starts once the
 * animation manager reports that clip finished.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
[RequireComponent(typeof(Collider))]
public class AnimationCheckpoint : BaseCheckpoint
{
	public string nonActiveAnim = string.Empty;
	public string activationAnim = string.Empty;
	public string activeAnim = string.Empty;
	
	AnimationManager animManager;
	bool playingActivationAnim;

	private void Start() {
		levelMgr = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		activated = false;

		animManager = GetComponent<AnimationManager>();

		animManager.Play(nonActiveAnim);
	}

	private void Update() {
	}

	protected override void OnActivated(MainCharacter player)
	{
		// This runs on every touch, not just the first, so re-entering makes this the current
		// checkpoint again.
		levelMgr.ActivateCheckpoint(this);

		if (!activated)
		{
			animManager.Play(activationAnim);
			animManager.CurrentAnimationFinished += new AnimationDelegate(OnActivationAnimFinished);

			playingActivationAnim = true;

			if (checkpointSound != null)
			{
				player.PlaySound(checkpointSound);
			}
			else if (player.checkpointClip != null)
			{
				player.PlaySound(player.checkpointClip);	
			}
		}
		activated = true;
	}

	public void OnActivationAnimFinished(AnimationLoop anim) {
		playingActivationAnim = false;
		animManager.Play(activeAnim);
	}
}
