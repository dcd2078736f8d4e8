/*
 * Owns the AnimationLoop entries on one object. Start initialises them and starts entry 0, and
 * each frame only the current entry is ticked with the shared mirror flags. Names are resolved by
 * comparing hashes of lowercased names, and the first entry that matches wins. Switching moves the
 * EndOfAnimation subscription from the old entry to the new one, so only the current entry's end
 * is forwarded through CurrentAnimationFinished. animations must hold at least one entry, because
 * Start and Update index it.
 */
using UnityEngine;


// Animation manager assumes each animation is a loop of kind.
// For example, a rotating flame. It can be used to switch between them as well (e.g. idle, move left, jump, kick, etc)
// The fact each animation is a loop simplifies the code. An alternative would be to introduce "animation sequences"
// and bind them to certain events.

[RequireComponent (typeof(CharacterRenderer))]
public class AnimationManager : MonoBehaviour
{
    public event AnimationDelegate CurrentAnimationFinished;
    
    public UIAtlas atlas;
    public AnimationLoop[] animations;

    CharacterRenderer charRenderer;
    int currAnimIndex;
    bool swapX;
    bool swapY;

    public CharacterRenderer CharRenderer { get { return charRenderer; } }
    public AnimationLoop CurrentAnim { get { return animations[currAnimIndex]; } }
    public bool SwapX { get {return swapX; } set { swapX = value; } }
    public bool SwapY { get {return swapY; } set { swapY = value; } }

	void Start ()
	{
        charRenderer = GetComponent<CharacterRenderer>();
        foreach (AnimationLoop a in animations)
        {
            a.Init(this);
        }

        // currAnimIndex is still 0 and entry 0 is not playing, so Play(int) starts it. Removing a
        // handler that was never added does nothing.
        Play(0);
	}
	
	void Update ()
	{
        float deltaTime = Time.deltaTime;
        CurrentAnim.Update(deltaTime, charRenderer, swapX, swapY);
	}

    public AnimationLoop FindAnimation(string name)
    {
        string nameLowCase = name.ToLower();
        uint nameHash = Utils.Hash(nameLowCase);
        foreach (AnimationLoop anim in animations)
        {
            if (anim.NameHash == nameHash)
            {
                return anim;
            }
        }
        // Returns null when no entry matches, while FindAnimationIndex returns -1 in that case.
        return null;
    }

    public int FindAnimationIndex(string name)
    {
        string nameLowCase = name.ToLower();
        uint nameHash = Utils.Hash(nameLowCase);
        for(int i = 0; i < animations.Length; ++i)
        {
            if (animations[i].NameHash == nameHash)
            {
                return i;
            }
        }
        return -1;
    }

    public bool Exists (string animationName)
    {
        string nameLowCase = animationName.ToLower();
        uint nameHash = Utils.Hash(nameLowCase);
        for (int i = 0; i < animations.Length; ++i)
        {
            if (animations[i].NameHash == nameHash)
            {
                return true;
            }
        }
        return false;
    }

    public void Play(string animName)
    {
        int index = FindAnimationIndex(animName);
        // An unknown name only logs a warning, and the current animation keeps running.
        if (index < 0)
        {
            Debug.LogWarning("Error: couldn't find animation " + animName);
            return;
        }

        Play(index);
    }

    protected void Play(int index)
    {
        // Asking again for the running animation does nothing, so it is not restarted. A
        // non-looping one that has finished is no longer Playing, so it starts again from frame 0.
        if (index == currAnimIndex && animations[currAnimIndex].Playing)
        {
            return;
        }

        if (animations[currAnimIndex].Playing)
        {
            animations[currAnimIndex].Stop();
        }
        animations[currAnimIndex].EndOfAnimation -= OnAnimationFinished;

        currAnimIndex = index;
        // Plays with the entry's loopByDefault setting.
        animations[index].Play();

        animations[currAnimIndex].EndOfAnimation += OnAnimationFinished;
    }

    protected void Stop()
    {
        animations[currAnimIndex].Stop();
        animations[currAnimIndex].EndOfAnimation -= OnAnimationFinished;
    }

    public void OnAnimationFinished(AnimationLoop anim)
    {
        if (this.CurrentAnimationFinished != null)
        {
            this.CurrentAnimationFinished(anim);
        }
    }
}
