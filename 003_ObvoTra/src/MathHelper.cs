using System.Globalization;
using System.Text;
using UnityEngine;

public enum NemoEaseMode
{
    CubicInOut
}

/// <summary>
/// Number, time and text formatting for the UI, and ease curves.
/// </summary>
public static class MathHelper
{
    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string GetStringWithComma(int value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Seconds as minutes and seconds: 65 gives "01:05".
    /// </summary>
    public static string GetTimeString(int seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds: 3725 gives "01:02:05".
    /// </summary>
    public static string GetLongTimeString(int seconds)
    {
        return (seconds / 3600).ToString("00") + ":" + GetTimeString(seconds % 3600);
    }

    /// <summary>
    /// Maps t in [0, 1] onto the ease curve.
    /// </summary>
    public static float GetEaseFlow(float t, NemoEaseMode mode)
    {
        t = Mathf.Clamp01(t);
        switch (mode)
        {
            case NemoEaseMode.CubicInOut:
                if (t < 0.5f)
                    return 4 * t * t * t;
                float f = 2 * t - 2;
                return 0.5f * f * f * f + 1;
        }
        return t;
    }

    /// <summary>
    /// Breaks the text at spaces into lines of at most lineLength letters; a longer word keeps a
    /// line of its own.
    /// </summary>
    public static string BreakIntoLines(string text, int lineLength)
    {
        StringBuilder result = new StringBuilder();
        int current = 0;
        foreach (string word in text.Split(' '))
        {
            if (current > 0 && current + 1 + word.Length > lineLength)
            {
                result.Append('\n');
                current = 0;
            }
            else if (current > 0)
            {
                result.Append(' ');
                current++;
            }
            result.Append(word);
            current += word.Length;
        }
        return result.ToString();
    }
}
