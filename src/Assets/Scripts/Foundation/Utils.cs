using UnityEngine;

public static class Utils
{
    public static void Swap<T>(ref T a, ref T b)
    {
        T temp = a;
        a = b;
        b = temp;
    }

    // FNV-1a hash over the string characters (stable between runs)
    public static uint Hash(string str)
    {
        uint hash = 2166136261;
        for (int i = 0; i < str.Length; ++i)
        {
            hash ^= str[i];
            hash *= 16777619;
        }
        return hash;
    }
}
