using UnityEngine;

public static class Handle
{
    /// <summary>
    /// Returns the array resized to n, keeping the first entries; a null array gives a new one.
    /// </summary>
    public static T[] ResizeArray<T>(T[] a, int n)
    {
        System.Array.Resize(ref a, n);
        return a;
    }

    public static T[] AddToArray<T>(T[] a, T item)
    {
        T[] result = new T[a.Length + 1];
        a.CopyTo(result, 0);
        result[a.Length] = item;
        return result;
    }

    /// <summary>
    /// Comma-joined, as DataController splits it.
    /// </summary>
    public static string StringArrayToString(string[] a)
    {
        return string.Join(",", a);
    }

    /// <summary>
    /// Puts the line halfway between a and b, turned from a to b, and stretches its x scale to the
    /// distance (the line sprite is one unit long); the y scale is kept. render is not changed.
    /// </summary>
    public static void ConnectTwoPoint(GameObject line, SpriteRenderer render, Vector2 a, Vector2 b)
    {
        Vector2 d = b - a;
        Transform tfm = line.transform;
        tfm.localPosition = (a + b) / 2f;
        tfm.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
        Vector3 scale = tfm.localScale;
        scale.x = d.magnitude;
        tfm.localScale = scale;
    }

    /// <summary>
    /// Eases 0..1 into 0..1, slow at both ends: (1 - cos(pi t)) / 2.
    /// </summary>
    public static float Oscillate(float t)
    {
        return (1f - Mathf.Cos(Mathf.PI * t)) / 2f;
    }
}
