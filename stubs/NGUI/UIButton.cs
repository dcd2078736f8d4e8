// Stand-in for NGUI's UIButton (third-party Unity UI package, not available here):
// isEnabled switches the object's collider, so a disabled button receives no clicks.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    private bool enabledWithoutCollider = true;

    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col != null ? col.enabled : enabledWithoutCollider;
        }
        set
        {
            enabledWithoutCollider = value;
            Collider col = collider;
            if (col != null)
            {
                col.enabled = value;
            }
        }
    }
}
