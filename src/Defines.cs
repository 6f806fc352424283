using UnityEngine;

/// <summary>
/// Game constants: the cell grid that the level is built on, the GUI measures and the colours.
/// </summary>
public static class Defines
{
    public const int CELLS_WIDE = 8;
    public const float CELL_WIDTH = 80;
    public const float CELL_HEIGHT = 80;
    public const int SCORE_PER_CELL = 1;
    public const int CELLS_PER_LEVEL = 100;

    public const float GUI_SPACING = 10;
    public const float SHADOW_OFFSET = 5;

    /// <summary>
    /// Red, green, blue, yellow and purple, in the order of the settings dialog.
    /// </summary>
    public static readonly Color[] SPLATTER_COLORS =
    {
        NMMath.GetColorFromHex(0xB3000C),
        NMMath.GetColorFromHex(0x2E9E1F),
        NMMath.GetColorFromHex(0x1F4FC2),
        NMMath.GetColorFromHex(0xE6C300),
        NMMath.GetColorFromHex(0x7E1FA8)
    };

    public static readonly Color TEXT_COLOR = NMMath.GetColorFromHex(0x353D1C);
    public static readonly Color HEADER_TEXT_COLOR = NMMath.GetColorFromHex(0xFFFFFF);
    public static readonly Color URL_TEXT_COLOR = NMMath.GetColorFromHex(0x2F6FC8);
    public static readonly Color DIALOG_DARKEN_COLOR = NMMath.GetColorFromHex(0x000000);
    public static readonly Color TEXT_HIGHSCORE_COLOR = NMMath.GetColorFromHex(0xFFFFFF);
    public static readonly Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR = NMMath.GetColorFromHex(0xFFD200);
    public static readonly Color TEXT_FLOATER_POSITIVE_COLOR = NMMath.GetColorFromHex(0x3FAE2A);
    public static readonly Color TEXT_FLOATER_NEGATIVE_COLOR = NMMath.GetColorFromHex(0xD3302A);
    public static readonly Color COLOR_STATS_DARK = NMMath.GetColorFromHex(0x6B7350);
    public static readonly Color COLOR_STATS_LIGHT = NMMath.GetColorFromHex(0xB9C198);
}
