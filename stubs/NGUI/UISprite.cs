// Stand-in for NGUI's UISprite (third-party Unity UI package, not available here):
// a component naming the atlas sprite it shows; hidden through Behaviour.enabled.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}
