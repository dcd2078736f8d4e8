// Stand-in for NGUI's UILabel (third-party Unity UI package, not available here):
// a component holding the text and colour a label shows; hidden through Behaviour.enabled.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}
