using System.Drawing;
using System;
using System.Linq;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// Colours written as six hexadecimal digits "RRGGBB", without '#' (the palette's form).
/// </summary>
public static class HexColor
{
    /// <summary>
    /// True for six hexadecimal digits, or for "" (no colour); false for null or anything else.
    /// </summary>
    public static bool IsValidHexColor(string value)
    {
        return value != null && (value.Length == 0 || value.Length == 6) && value.All(Uri.IsHexDigit);
    }

    /// <summary>
    /// The colour as "RRGGBB", upper case, alpha dropped.
    /// </summary>
    public static string ToHexColor(Color color)
    {
        return $"{color.R:X2}{color.G:X2}{color.B:X2}";
    }
}
