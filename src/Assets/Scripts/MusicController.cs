using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
	// Checked by every sound effect before playing
	public static bool muteSounds = false;
	
	public bool Mute
	{
		get { return audio.mute; }
		set { audio.mute = value; }
	}
	
	// Use this for initialization
	void Start()
	{
		audio.loop = true;
		audio.mute = !GameSetupInfo.Instance.user.music;
		audio.Play();
	}
}
