using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
public class Cascade : MonoBehaviour {
	AnimationManager		animManager;
	public string			  cascadeAnimation = "Cascade";
	
	bool					  playing = false;
	
	// Use this for initialization
	void Start () {
		animManager = GetComponent<AnimationManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!playing)
		{
			animManager.Play(cascadeAnimation);
			playing  = true;
		}
	}
}
