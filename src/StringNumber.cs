public static class StringNumber
{
    /// <summary>
    /// n as text, capped at max: ShowNumber(120, 99) is "99".
    /// </summary>
    public static string ShowNumber(int n, int max)
    {
        if (n > max)
        {
            n = max;
        }
        return n.ToString();
    }

    /// <summary>
    /// At least two digits: 7 is "07", 12 is "12".
    /// </summary>
    public static string ShowNumberLimitNumeric2(int n)
    {
        return n.ToString("00");
    }
}
