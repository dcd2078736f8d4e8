using UnityEngine;

// Fading delegate definition
public delegate void FadeFinishedDelegate(bool toColor);

public class FadeEffect : MonoBehaviour 
{
    // Singleton
    private static FadeEffect instance;
    public static FadeEffect Instance
    {
        get { 
            // Create a FadeEffect object in the scene to use
            if(instance == null)
            {
                instance = FindObjectOfType(typeof(FadeEffect)) as FadeEffect;
                if(instance == null)
                {
                    GameObject fadeEff = new GameObject("FadeEffect");
                    instance = fadeEff.AddComponent<FadeEffect>();
                    instance.DisableObject();
                }
            }
            return instance; 
        }
    }
    private bool initialized;
    
    // Fading properties
    public float totalFadingTime = 1.0f; // seconds
    public bool fadeToColor = true;     // If false, fades from col to clear color
    FadeFinishedDelegate finishedCallback;
    private Color fadeColor = Color.black;

    // Internal members
    Texture2D texture;
    GUIStyle guiStyle;
    bool fading;
    float timeFading;
    
    #region MonoBehaviour
    
    void Start()
    {
        if (!initialized)
            Init();
    }
    
    void OnGUI()
    {
        // Don't render stuff if not in fading mode
        if(!fading) return;
        
        // Update fading time, once a frame (OnGUI is called for every GUI event)
        if(Event.current.type == EventType.Repaint)
            timeFading += Time.deltaTime;
        float progress = Mathf.Clamp01(timeFading / totalFadingTime);
        if(progress == 1.0f && !fadeToColor && finishedCallback == null)
        {
            fading = false;
            return;
        }
        
        // Grab fade to color alpha
        float alpha = (fadeToColor? progress : (1.0f-progress));
        
		// Create square fading filling the whole scene. Always on top (-1000 depth)
		Rect r = new Rect(-10, -10, Screen.width + 10, Screen.height + 10);
        GUI.depth = -1000;
		GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
		GUI.Label(r, texture, guiStyle);
        
        if(progress == 1.0f && finishedCallback != null)
        {
            FadeFinishedDelegate finished = finishedCallback;
            finishedCallback = null;
            finished(fadeToColor);
        }
    }
    
    void OnApplicationQuit()
    {
        instance = null;
    }
    #endregion MonoBehaviour
    
    public void StartFadeToBlack(float time, FadeFinishedDelegate callback)
    {
        StartFadeToColor(Color.black, time, callback);
    }
    
    public void StartFadeFromBlack(float time, FadeFinishedDelegate callback)
    {
        StartFadeFromColor(Color.black, time, callback);
    }
    
    public void StartFadeToColor(Color color, float time, FadeFinishedDelegate callback)
    {
        if(!initialized)
            Init();

        // Set the new fading state
        fadeColor = color;
        totalFadingTime = time;
        fadeToColor = true;
        finishedCallback = callback;
        timeFading = 0.0f;
        
        // Set color
        if(fadeColor != color)
        {
            fadeColor = color;
        }

        // Enable fading
        fading = true;
        EnableObject();
    }
    
    public void StartFadeFromColor(Color color, float time, FadeFinishedDelegate callback)
    {
        if(!initialized)
            Init();

        // Set the new fading state
        totalFadingTime = time;
        fadeToColor = false;
        finishedCallback = callback;
        timeFading = 0.0f;
        
        // Set color
        if(fadeColor != color)
        {
            fadeColor = color;
        }

        // Enable fading
        fading = true;
        EnableObject();
    }
    
    #region helpers
    void Init()
    {
        if(initialized)
            return;
        
        // Create the 1x1 texture we are going to use to fill the screen with color
        texture = new Texture2D(1,1);
        texture.SetPixel(0, 0, Color.white);
        texture.Apply();
        
        // Set up a textureless guiStyle where to assign the background
        guiStyle = new GUIStyle();
        guiStyle.normal.background = texture;
        
        initialized = true;
    }

    public void DisableObject()
    {
        gameObject.active = false;
    }

    public void EnableObject()
    {
        gameObject.active = true;
    }
    #endregion helpers
}
