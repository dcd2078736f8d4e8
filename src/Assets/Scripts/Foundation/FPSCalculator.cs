using UnityEngine;

public class FPSCalculator : MonoBehaviour
{
    private const float UpdateInterval = 0.5f;

    public float fps;

    private int frames;
    private float timeAccum;

    void Update()
    {
        // Average the frames over the interval
        ++frames;
        timeAccum += Time.deltaTime;
        if (timeAccum >= UpdateInterval)
        {
            fps = frames / timeAccum;
            frames = 0;
            timeAccum = 0.0f;
        }
    }
}
