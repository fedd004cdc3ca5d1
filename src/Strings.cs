/*
 * Holds the display texts as dictionaries keyed by identifier, one field per language. Only eng is
 * filled, and every other field refers to that same dictionary. A lookup therefore gives English
 * in any language, and a change made through any field shows in all of them.
 */
using System.Collections.Generic;

/// <summary>
/// Text tables by language, one entry a line. Only English is written; the other languages use
/// the English table. "%" marks the number a caller puts in.
/// </summary>
public static class Strings
{
    /// <summary>
    /// The initializer calls Add for each entry, so a repeated key throws while the class
    /// initializes. The indexer throws KeyNotFoundException for an unlisted key, and keys match
    /// case-sensitively, so DAYLI_CHALLENGES must be used as spelt. Four entries carry "%":
    /// SHARE_NEW_BEST_MESSAGE, CHALLENGE_REACH_GOAL, CHALLENGE_PERFECT_LANDINGS and
    /// CHALLENGE_CONDITION_FIGURES_LIMITED.
    /// </summary>
    public static Dictionary<string, string> eng = new Dictionary<string, string>
    {
        { "PERFECT_1", "Perfect!" },
        { "PERFECT_2", "Excellent!" },
        { "PERFECT_3", "Amazing!" },
        { "PERFECT_4", "Incredible!" },
        { "CHALLENGE", "Challenge" },
        { "DAYLI_CHALLENGES", "Daily challenges" },
        { "NEW_BEST_SCORE", "New best score!" },
        { "UPGRADE_COMPLETED", "Upgrade completed!" },
        { "SHARE_NEW_BEST_MESSAGE", "My new best score is %! Can you beat it?" },
        { "CHALLENGE_REACH_GOAL", "Reach a score of %" },
        { "CHALLENGE_PERFECT_LANDINGS", "Make at least % perfect landings" },
        { "CHALLENGE_CONDITION_BIG", "Big shapes" },
        { "CHALLENGE_CONDITION_FIGURES_LIMITED", "Use no more than % shapes" },
        { "CHALLENGE_CONDITION_HIGH_GRAVITY", "High gravity" },
        { "CHALLENGE_CONDITION_LOW_GRAVITY", "Low gravity" },
        { "CHALLENGE_CONDITION_NO_TIME_TO_AIM", "No time to aim" },
        { "CHALLENGE_CONDITION_RANDOM_ROTATION", "Shapes come randomly rotated" },
        { "CHALLENGE_CONDITION_REBOUND", "Bouncy shapes" },
        { "CHALLENGE_CONDITION_ROCK", "Shapes swing in your hand" },
        { "CHALLENGE_CONDITION_ROTATION", "Shapes keep turning" },
        { "CHALLENGE_CONDITION_SLICK", "Slippery shapes" },
        { "CHALLENGE_CONDITION_SMALL", "Small shapes" },
        { "CHALLENGE_CONDITION_SUPER_REBOUND", "Super bouncy shapes" },
        { "CHALLENGE_CONDITION_WIND", "Wind" },
        { "TAP_TO_START", "Tap to start" },
        { "TAP_TO_RESTART", "Tap to restart" },
        { "TAP_TO_UPGRADE", "Tap to upgrade" },
        { "BEST", "Best" },
        { "YES", "Yes" },
        { "NO", "No" },
        { "OK", "OK" },
        { "PLAY", "Play" },
        { "FIND_SURFACE", "Point your camera at a flat surface" },
    };

    /// <summary>
    /// Static fields initialize in textual order, so eng is already built when these lines copy its
    /// reference; placed above eng, they would be null.
    /// </summary>
    public static Dictionary<string, string> rus = eng;
    public static Dictionary<string, string> ch_simple = eng;
    public static Dictionary<string, string> ch_traditional = eng;
    public static Dictionary<string, string> fr = eng;
    public static Dictionary<string, string> de = eng;
    public static Dictionary<string, string> it = eng;
    public static Dictionary<string, string> jp = eng;
    public static Dictionary<string, string> pt = eng;
    public static Dictionary<string, string> es = eng;
}
