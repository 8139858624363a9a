/*
 * Holds shared marker colors, each built from 0 to 255 components scaled to Unity's 0 to 1 range;
 * EnableTile picks a base shade or an Odd or Border shade by tile index parity.
 */
using UnityEngine;

public struct TileColor
{
    /// <summary>
    /// These fields are static and writable, so changing one affects every later marker.
    /// </summary>
    public static Color moveColor = new Color(75f / 255f, 178f / 255f, 244f / 255f);
    public static Color moveColorOdd = new Color(0f, 128f / 225f, 1f);
    public static Color moveColorBorder = new Color(97f / 255f, 227f / 255f, 1f);

    public static Color attackTargetColor = new Color(254f / 255f, 128f / 255f, 128f / 255f);
    public static Color attackTargetColorBorder = new Color(166f / 255f, 0f, 0f);
    public static Color attackRangeColor = new Color(246f / 255f, 200f / 255f, 119f / 255f);
    public static Color attackRangeColorBorder = new Color(212f / 255f, 150f / 255f, 76f / 255f);


    public static Color buffTargetColor = new Color(168f / 255f, 246f / 255f, 17f / 255f);
    public static Color buffRangeColor = new Color(33f / 255f, 246f / 255f, 54f / 255f);
}
