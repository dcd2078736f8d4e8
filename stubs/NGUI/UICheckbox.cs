// Stand-in for NGUI's UICheckbox (third-party Unity UI package, not available here):
// a click toggles isChecked. Added to its object before the UIEventListener, so the toggle
// happens before the listener's onClick handlers read the new value.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public bool isChecked = true;

    void OnClick()
    {
        isChecked = !isChecked;
    }
}
