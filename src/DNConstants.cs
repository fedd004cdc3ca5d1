using UnityEngine;

/// <summary>
/// Global switches and screen metrics. The metrics are set by DNStateManager.InitCamera, the AB_
/// flags from the player's cohort, the cheat flags by CheatState.
/// </summary>
public static class DNConstants
{
    public const bool DEBUG_MODE = false;

    // The layout is 1000 units wide and 1333 tall (3:4) until InitCamera measures the screen.
    public static float ASPECT_RATIO = 1.333f;
    public static float SCREEN_HEIGHT = 1333f;
    public static float H_DIFF = 0f;
    public static bool LONG_DEVICE = false;
    public static int SHARE_IMAGE_HEIGHT = 666;

    public static bool AB_CHALLENGE_WIND = false;
    public static bool AB_CHALLENGE_RANDOM_ROTATED = false;
    public static bool AB_EXPLAIN_MONEY_FOR_PERFECTS = false;
    public static bool AB_UPGRADES_COOLDOWN = false;
    public static bool AB_RAINBOW_TRAIL = false;

    public static bool PERMANENT_HIGH_GRAVITY = false;
    public static bool FORBID_TETRIS_SHAPES = false;
    // Debug-mode chance of a special shape; 15 is about the shipped rate of one in 6 to 8.
    public static int SPECIAL_SHAPES_PERCENTAGE = 15;

    // Water line: fish swim below -650 and the shark surfaces at -630.
    public const float BOAT_Y = -600f;

    public static readonly Color DAY_GRAY_COLOR = DNUtils.ToUnityColor(0x808080);
    public static readonly Color NIGHT_COLOR = DNUtils.ToUnityColor(0x1E2233);
}
