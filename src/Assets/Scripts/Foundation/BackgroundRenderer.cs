using UnityEngine;

/* 
    Each background layer wants to scroll with the camera.
    We need some parallax scrolling in 2D for those layers to look nice.
    As such, move the scrolling responsibility to each background layer,
    rather than having a single one do it all. By just looking at the 2D camera, 
    and fake the amount of scrolling we want in the background.
*/
public class BackgroundRenderer : MonoBehaviour 
{
    // Public members
    public  Camera camera;
    public float scaleX;
    public float scaleY;

    // Private members
    private Vector2 offsetAtZero = new Vector2(0.0f, 0.0f);
    private float zOffsetToCam;

    #region MonoBehaviour
    void Start ()
    {
        // Find the camera in the scene
        if (camera == null)
        {
            GameObject camObject = GameObject.Find("Main Camera");
            if(camObject != null)
                camera = camObject.camera;
        }

        // Read what properties we need for the calculations later on
        offsetAtZero = new Vector2(transform.position.x, transform.position.y);
        zOffsetToCam = transform.position.z - camera.transform.position.z;    
    }
    
    void Update () 
    {
        // Create the new position
        Vector2 newPosScreen = new Vector2(camera.transform.position.x, camera.transform.position.y);
        Vector2 xy = offsetAtZero - new Vector2(newPosScreen.x * scaleX, newPosScreen.y * scaleY);
        Vector3 wantedOffset = new Vector3(xy.x, xy.y, zOffsetToCam);

        // Update the position
        transform.position = camera.transform.position + wantedOffset;
    }
    #endregion MonoBehaviour
}
