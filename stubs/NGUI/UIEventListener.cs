// Stand-in for NGUI's UIEventListener (third-party Unity UI package, not available here):
// forwards the OnClick / OnPress(bool) messages an object receives to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }
}
