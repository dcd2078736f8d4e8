/*
 * Plays a flipbook of sprite names from the manager's atlas and redraws the character mesh with
 * the current frame on every Update. Time is counted in frames, so the integer part of animTime,
 * wrapped by the frame count, picks the sprite. Init must run before Update, because Update reads
 * the atlas through the manager.
 */
using UnityEngine;


public delegate void AnimationDelegate(AnimationLoop anim);

[System.Serializable]
public class AnimationLoop
{
    public string name = string.Empty;
    public string[] frames;
    public float framesPerSec = 10;
    public bool loopByDefault;
    private AnimationManager manager;
    private uint nameHash;
    private bool looped;
    private bool playing;
    private float animTime;

    public event AnimationDelegate EndOfAnimation;
    public uint NameHash { get { return nameHash; } }
    public bool Loop { get { return looped; } set { looped = value; } }
    public bool Playing { get { return playing; } }
    public float AnimTime { get { return animTime; } }

    protected int CurrentFrame
    {
        get
        {
            // Example: with 4 frames, an animTime of 2.7 gives frame 2, and the modulo keeps the
            // index inside frames.
            int frame = (int)animTime;
            frame %= frames.Length;
            return frame;
        }
    }

    public void Init(AnimationManager manager)
    {
        // Only the first call binds the manager and hashes the lowercased name; later calls change
        // nothing.
        if (this.manager == null)
        {
            this.manager = manager;
            string nameToLower = name.ToLower();
            nameHash = Utils.Hash(nameToLower);
        }
    }

    public void Play()
    {
        Play(loopByDefault);
    }

    public void Play(bool loop)
    {
        looped = loop;

        // The loop flag is updated even while playing, but a running animation is not restarted.
        if (playing) return;
        
        animTime = 0;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public void Update(float deltaTime, CharacterRenderer renderer, bool swapX, bool swapY)
    {
        if (playing)
        {
            animTime += deltaTime * framesPerSec;
            // Example at 10 fps with 4 frames and a 0.05 s step: 3.8 plus 0.5 gives 4.3, which
            // wraps to 0.3 when looped.
            if (animTime >= frames.Length)
            {
                if (looped)
                {
                    animTime -= frames.Length;
                }
                else
                {
                    if(EndOfAnimation != null)
                    {
                        EndOfAnimation(this);
                    }
                    // Parks on the last frame: with 4 frames animTime becomes 3.5, which is frame
                    // 3, instead of wrapping to 0. The event fires once, before playing is
                    // cleared.
                    animTime = frames.Length - 0.5f;
                    playing = false;
                }
            }
        }
        // The frame is drawn even when stopped, so a finished animation keeps showing its last
        // frame.
        int frame = CurrentFrame;
        string spriteName = frames[frame];
        UIAtlas.Sprite sprite = manager.atlas.GetSprite (spriteName);
        Vector2 sizeInUnits = renderer.CalculateCharacterSize(sprite);
        Vector2 offsetInUnits = new Vector2 (0, -0.5f * renderer.standardHeightInUnits);

        renderer.UpdateMeshVertices(offsetInUnits, sizeInUnits);
        renderer.UpdateMeshUVs(manager.atlas, sprite, swapX, swapY);
        renderer.ApplyMeshChanges();
    }
}
