using System.Collections.Generic;
using System.Text;
using ICU4N;
using ICU4N.Globalization;
using ICU4N.Text;
using UnityEngine;

/// <summary>
/// Makes Persian text ready for a renderer that draws left to right with no shaping: each letter takes
/// its presentation form (isolated, initial, medial, final; lam-alef as one ligature) and the line is
/// put in visual order (right to left, with runs of Latin letters and digits kept left to right).
/// The joining types, the presentation forms and the mirrored brackets come from ICU4N's Unicode data.
/// </summary>
public class PersianLang : MonoBehaviour
{
    static PersianLang _refrence;
    public static PersianLang Instance { get { return _refrence; } }

    static Dictionary<(string, int), char> _forms;

    private void Awake()
    {
        _refrence = this;
    }

    public string GetText(string text)
    {
        return visualOrder(shape(text));
    }

    static int joining(string s, int i)
    {
        return i < 0 || i >= s.Length ? JoiningType.NonJoining : UChar.GetIntPropertyValue(s[i], UProperty.Joining_Type);
    }

    // The nearest letter before or after i, skipping the marks that do not join (harakat).
    static int neighbour(string s, int i, int step)
    {
        do i += step; while (joining(s, i) == JoiningType.Transparent);
        return joining(s, i);
    }

    static string shape(string s)
    {
        if (_forms == null)
        {
            _forms = new Dictionary<(string, int), char>();
            var nfkc = Normalizer2.GetInstance(null, "nfkc", Normalizer2Mode.Decompose);
            for (int c = 0xFB50; c <= 0xFEFC; c++)
            {
                var d = nfkc.GetRawDecomposition(c);
                if (d != null)
                    _forms.TryAdd((d, UChar.GetIntPropertyValue(c, UProperty.Decomposition_Type)), (char)c);
            }
        }
        var result = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            int self = joining(s, i), before = neighbour(s, i, -1);
            bool joinsBefore = (self == JoiningType.DualJoining || self == JoiningType.RightJoining)
                && (before == JoiningType.DualJoining || before == JoiningType.JoinCausing);
            char form;
            // Lam with an alef after it becomes one ligature.
            if (s[i] == '\u0644' && i + 1 < s.Length && _forms.TryGetValue((s.Substring(i, 2),
                joinsBefore ? DecompositionType.Final : DecompositionType.Isolated), out form))
            {
                result.Append(form);
                i++;
                continue;
            }
            int after = neighbour(s, i, 1);
            bool joinsAfter = self == JoiningType.DualJoining
                && (after == JoiningType.DualJoining || after == JoiningType.RightJoining || after == JoiningType.JoinCausing);
            int type = joinsBefore ? (joinsAfter ? DecompositionType.Medial : DecompositionType.Final)
                : (joinsAfter ? DecompositionType.Initial : DecompositionType.Isolated);
            result.Append(_forms.TryGetValue((s[i].ToString(), type), out form) ? form : s[i]);
        }
        return result.ToString();
    }

    static bool leftToRight(char c)
    {
        var d = UChar.GetDirection(c);
        return d == UCharacterDirection.LeftToRight || d == UCharacterDirection.EuropeanNumber || d == UCharacterDirection.ArabicNumber;
    }

    static bool rightToLeft(char c)
    {
        var d = UChar.GetDirection(c);
        return d == UCharacterDirection.RightToLeft || d == UCharacterDirection.RightToLeftArabic;
    }

    // Read from the end; a run from one left-to-right character to the last one before the next
    // right-to-left letter is written forwards, everything else mirrored.
    static string visualOrder(string s)
    {
        var result = new StringBuilder();
        int i = s.Length - 1;
        while (i >= 0)
        {
            if (!leftToRight(s[i]))
            {
                result.Append((char)UChar.GetMirror(s[i]));
                i--;
                continue;
            }
            int start = i;
            for (int j = i; j >= 0 && !rightToLeft(s[j]); j--)
            {
                if (leftToRight(s[j])) start = j;
            }
            result.Append(s, start, i - start + 1);
            i = start - 1;
        }
        return result.ToString();
    }
}
