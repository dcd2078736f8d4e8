// Stand-in for NGUI's NGUITools (third-party Unity UI package, not available here):
// only the interface sound volume that the screens set.
public static class NGUITools
{
    public static float soundVolume = 1f;
}
