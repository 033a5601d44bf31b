using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorUtils
{
    /// <summary>
    /// "RRGGBB" or "RRGGBBAA"; without alpha the colour is opaque.
    /// </summary>
    public static Color FromHex(string hex)
    {
        uint value = System.Convert.ToUInt32(hex, 16);
        if (hex.Length == 6)
        {
            value = value << 8 | 0xFF;
        }
        return new Color((value >> 24) / 255f, (value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
    }
}
