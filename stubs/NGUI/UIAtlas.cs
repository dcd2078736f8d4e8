// Stand-in for NGUI's UIAtlas (third-party Unity UI package, not available here):
// a texture plus named sprite rectangles (in pixels), both set by the scene.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name;
        public Rect outer;
        public Rect inner;
    }

    public Texture2D texture;
    public List<Sprite> spriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        foreach (Sprite sprite in spriteList)
        {
            if (sprite != null && sprite.name == name)
            {
                return sprite;
            }
        }
        return null;
    }
}
